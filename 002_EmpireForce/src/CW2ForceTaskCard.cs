using UnityEngine;

/// <summary>
/// A row of the faction tasks: what to do, how far it is and the reward.
/// </summary>
public class CW2ForceTaskCard : MonoBehaviour
{
    public UILabelEx m_LblDesc;
    public UILabel m_LblProgress;
    public UILabel m_LblReward;
    public GameObject m_Done;

    public void Init(ForceTaskData data)
    {
        m_LblDesc.text = data.desc;
        m_LblProgress.text = data.cur + "/" + data.max;
        m_LblReward.text = data.reward.ToString();
        m_Done.SetActive(data.cur >= data.max);
    }
}
