using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EZProtocol;

/// <summary>
/// The welfare events window: each event the player can join, its score and what has been
/// claimed.
/// </summary>
public class WelfareUI : MonoBehaviour
{
    public static WelfareUI instance;

    // Wired in the scene.
    public UILabel m_List;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the window over the welfare events just fetched (refresh: only redraw).
    /// </summary>
    public void ShowWelfare(bool refresh)
    {
        if (!refresh)
            gameObject.SetActive(true);
        StringBuilder sb = new StringBuilder();
        List<WelfareData> list = XCPlayerManager.instance.mWelfareDataList;
        for (int i = 0; i < list.Count; i++)
        {
            WelfareData w = list[i];
            if (sb.Length > 0)
                sb.Append('\n');
            sb.Append(COCLocalization.L.GetString(w.mConfigData.title))
              .Append("  ").Append(w.mStatus.ToString())
              .Append("  ").Append(w.mReceiveScore).Append('/').Append(w.mCurScore)
              .Append("  ").Append(EFUtility.ConvertToString(w.mWelfareEndLeftTime));
        }
        m_List.text = sb.ToString();
    }

    /// <summary>
    /// A reward has been claimed: receivedScore is the score claimed up to now.
    /// </summary>
    public void UpdateGetRewardCallback(EFObjectID welfareID, int receivedScore)
    {
        WelfareData w = Find(welfareID);
        if (w != null)
            w.mReceiveScore = receivedScore;
        ShowWelfare(true);
    }

    /// <summary>
    /// The player has joined the fund.
    /// </summary>
    public void UpdateJoinFundCallback(EFObjectID welfareID)
    {
        WelfareData w = Find(welfareID);
        if (w != null)
            w.mStatus = WelFareStatus.Joined;
        ShowWelfare(true);
    }

    /// <summary>
    /// The event has been started over (code 0) or could not be (tip shown).
    /// </summary>
    public void OnWelfareReset(int code, Hashtable reply, EFObjectID welfareID)
    {
        if (code != 0)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.WM_OTHERERROR, Color.red);
            return;
        }
        WelfareData w = Find(welfareID);
        if (w != null)
        {
            w.mStatus = WelFareStatus.NotJoined;
            w.mCurScore = 0;
            w.mReceiveScore = 0;
        }
        ShowWelfare(true);
    }

    WelfareData Find(EFObjectID id)
    {
        List<WelfareData> list = XCPlayerManager.instance.mWelfareDataList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].mWelfareID == id)
                return list[i];
        }
        return null;
    }
}
