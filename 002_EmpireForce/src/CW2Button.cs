using UnityEngine;

/// <summary>
/// A button that can be locked, with a fill that shows how far its lockout has run. Its click
/// sends its message to its target (as NGUI's button message does) only while it is enabled.
/// </summary>
public class CW2Button : MonoBehaviour
{
    public UISprite m_SprBackground;
    public UISprite m_SprFill;
    public GameObject m_Target;
    public string m_FunctionName;

    private bool mEnabled = true;

    public void SetEnable(bool enable)
    {
        mEnabled = enable;
        m_SprBackground.grayScale = enable ? 0f : 1f;
        m_SprFill.fillAmount = enable ? 1f : 0f;
    }

    public void FillButton(float percent)
    {
        m_SprFill.fillAmount = Mathf.Clamp01(percent);
    }

    void OnClick()
    {
        if (mEnabled)
            m_Target.SendMessage(m_FunctionName, SendMessageOptions.DontRequireReceiver);
    }
}
