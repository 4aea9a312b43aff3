using UnityEngine;

/// <summary>
/// One row of the city battle's quick log: who attacked, their level, the trophies and when.
/// </summary>
public class FastLogInfo : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Name;
    public UILabel m_Level;
    public UILabel m_Points;
    public UILabel m_Time;

    public void SetFastLogInfo(FastBattleLogData data)
    {
        m_Name.text = data.NickName;
        m_Level.text = EFUtility.PlayerExp2Level(data.Exp).ToString();
        m_Points.text = data.ReputationPoint.ToString();
        m_Time.text = EFUtility.ConvertToString((int)(EFGlobal.ServerTimeStamp - data.TimeStamp));
    }
}
