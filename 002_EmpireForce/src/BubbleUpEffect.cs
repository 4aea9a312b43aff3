using UnityEngine;

/// <summary>
/// A number that rises above a city and fades, then removes itself.
/// </summary>
public class BubbleUpEffect : MonoBehaviour
{
    public UILabel m_Label;
    public float m_Duration = 1f;
    public float m_Rise = 40f;

    private float mTime;
    private Vector3 mStart;

    public void Init(string text, Color color)
    {
        m_Label.text = text;
        m_Label.color = color;
        mTime = 0f;
        mStart = transform.localPosition;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        float t = Mathf.Clamp01(mTime / m_Duration);
        transform.localPosition = mStart + new Vector3(0f, m_Rise * t, 0f);
        m_Label.alpha = 1f - t;
        if (t >= 1f)
            Destroy(gameObject);
    }
}
