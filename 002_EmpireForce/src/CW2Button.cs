using UnityEngine;

/// <summary>
/// A button that can be locked, with a fill that shows how far its lockout has run.
/// </summary>
public class CW2Button : MonoBehaviour
{
    public UISprite m_SprBackground;
    public UISprite m_SprFill;
    public void SetEnable(bool enable)
    {
        m_SprBackground.grayScale = enable ? 0f : 1f;
        m_SprFill.fillAmount = enable ? 1f : 0f;
    }

    public void FillButton(float percent)
    {
        m_SprFill.fillAmount = Mathf.Clamp01(percent);
    }
}
