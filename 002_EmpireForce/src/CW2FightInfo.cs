using UnityEngine;

/// <summary>
/// Details of a fight picked in a city battle: both players and their health.
/// </summary>
public class CW2FightInfo : MonoBehaviour
{
    public UILabelEx m_LblName;
    public UILabel m_LblHp;
    public UILabelEx m_LblEnemyName;
    public UILabel m_LblEnemyHp;

    public void Init(BattleFightData data)
    {
        m_LblName.text = data.name;
        m_LblHp.text = Mathf.FloorToInt(data.HP / 100f) + "%";
        m_LblEnemyName.text = data.eName;
        m_LblEnemyHp.text = Mathf.FloorToInt(data.eHP / 100f) + "%";
    }
}
