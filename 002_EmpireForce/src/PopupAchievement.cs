using UnityEngine;

/// <summary>
/// The banner that tells the player an achievement step has been reached.
/// </summary>
public class PopupAchievement : MonoBehaviour
{
    // Wired in the scene.
    public GameObject m_Root;
    public UILabel m_Name;
    public float m_ShowTime = 3f;

    private float mLeft = -1f;

    void Awake()
    {
        if (m_Root != null)
            m_Root.SetActive(false);
    }

    public void Play(AchievementBasePreData data)
    {
        m_Name.text = data.Name;
        if (m_Root != null)
            m_Root.SetActive(true);
        mLeft = m_ShowTime;
    }

    void Update()
    {
        if (mLeft < 0f)
            return;
        mLeft -= Time.deltaTime;
        if (mLeft <= 0f)
        {
            mLeft = -1f;
            if (m_Root != null)
                m_Root.SetActive(false);
        }
    }
}
