using UnityEngine;

/// <summary>
/// Clouds that close over the screen while the game changes scene and open again after. When the
/// clouds have closed, animEndDelegate is called once.
/// </summary>
public class CloudFadeUI : MonoBehaviour
{
    public static CloudFadeUI instance;

    public delegate void AnimEnd();
    public AnimEnd animEndDelegate;

    // Wired in the scene.
    public GameObject m_Clouds;
    public float m_FadeTime = 0.5f;

    private float mLeft = -1f;
    private bool mClosing;

    void Awake()
    {
        instance = this;
        if (m_Clouds != null)
            m_Clouds.SetActive(false);
    }

    /// <summary>
    /// The clouds close; the callback set after this call runs once they have.
    /// </summary>
    public void FadeIn()
    {
        if (m_Clouds != null)
            m_Clouds.SetActive(true);
        mClosing = true;
        mLeft = m_FadeTime;
    }

    public void FadeOut()
    {
        mClosing = false;
        mLeft = m_FadeTime;
    }

    void Update()
    {
        if (mLeft < 0f)
            return;
        mLeft -= Time.deltaTime;
        if (mLeft > 0f)
            return;
        mLeft = -1f;
        if (mClosing)
        {
            AnimEnd end = animEndDelegate;
            animEndDelegate = null;
            if (end != null)
                end();
        }
        else if (m_Clouds != null)
        {
            m_Clouds.SetActive(false);
        }
    }
}
