using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The league (tournament) window: the league's players by rank, or why there are none.
/// </summary>
public class TournamentUI : MonoBehaviour
{
    public static TournamentUI instance;

    // Wired in the scene.
    public GameObject m_ListRoot;
    public GameObject m_EmptyRoot;
    public UILabel m_List;
    public UILabel m_Empty;
    public UILabel m_MyRank;

    void Awake()
    {
        instance = this;
    }

    public void DisplayNormalInfo()
    {
        gameObject.SetActive(true);
        m_ListRoot.SetActive(true);
        m_EmptyRoot.SetActive(false);
        StringBuilder sb = new StringBuilder();
        List<TournamentRankData> list = XCPlayerManager.instance.mTournamentRankData;
        for (int i = 0; i < list.Count; i++)
        {
            TournamentRankData r = list[i];
            if (sb.Length > 0)
                sb.Append('\n');
            sb.Append(r.curRank).Append(". ").Append(r.nickName);
            if (!string.IsNullOrEmpty(r.unionName))
                sb.Append(" [").Append(r.unionName).Append(']');
            sb.Append("  ").Append(r.repution);
        }
        m_List.text = sb.ToString();
        m_MyRank.text = ((int)XCPlayerManager.instance.Player.mTournamentRank).ToString();
    }

    /// <summary>
    /// No league to show (code: the server's reason): the player is told how to join one.
    /// </summary>
    public void DisplayEmpty(int code)
    {
        gameObject.SetActive(true);
        m_ListRoot.SetActive(false);
        m_EmptyRoot.SetActive(true);
        m_Empty.text = COCLocalization.L.DAILY_TournamentJoinTips;
        Debug.Log("TournamentUI: no league, code " + code);
    }
}
