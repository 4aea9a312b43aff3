using UnityEngine;

/// <summary>
/// Details of a waiting player picked in a city battle.
/// </summary>
public class CW2WaitInfo : MonoBehaviour
{
    public UILabelEx m_LblName;
    public UILabel m_LblLevel;
    public UILabelEx m_LblForce;
    public UILabel m_LblHp;

    public void Init(BattleWaitData data)
    {
        m_LblName.text = data.name;
        m_LblLevel.text = EFUtility.ConvertExp2LevelStr(data.exp);
        m_LblForce.text = EFUtility.GetForceName(data.forceID);
        m_LblHp.text = Mathf.FloorToInt(data.HP / 100f) + "%";
    }
}
