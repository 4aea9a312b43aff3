using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EZProtocol;

/// <summary>
/// The welfare events window: each event the player can join, its score and what has been
/// claimed, with the gems a claim would bring now as reward cards. Its buttons join, claim or
/// start over the event picked (the first one until another is picked).
/// </summary>
public class WelfareUI : MonoBehaviour
{
    public static WelfareUI instance;

    // Wired in the scene: the list, the reward cards' grid and their template.
    public UILabel m_List;
    public UIGrid m_RewardGrid;
    public WelfareItemCard m_RewardCardPrefab;

    private int mPicked;
    private List<WelfareItemCard> mCards = new List<WelfareItemCard>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opened at the home base: the events are asked for (their reply shows them).
    /// </summary>
    void OnEnable()
    {
        if (EFGameManager.instance == null || !EFGameManager.instance.IsLoadDataComplete)
            return;
        EvtGetWelfares list = new EvtGetWelfares();
        list.setData(false);
        WorseAgent.PushMessage(list);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The next event is picked for the buttons.
    /// </summary>
    void OnNextClick()
    {
        mPicked++;
        ShowWelfare(true);
    }

    void OnJoinClick()
    {
        if (Picked() == null)
            return;
        ProcessingMask.Show();
        EvtJoinWelfare join = new EvtJoinWelfare();
        join.setData(Picked().mWelfareID);
        WorseAgent.PushMessage(join);
    }

    void OnClaimClick()
    {
        if (Picked() == null)
            return;
        ProcessingMask.Show();
        EvtGetWelfareReward reward = new EvtGetWelfareReward();
        reward.setData(Picked().mWelfareID);
        WorseAgent.PushMessage(reward);
    }

    void OnResetClick()
    {
        if (Picked() == null)
            return;
        new EvtResetWelfare(Picked().mWelfareID);
    }

    WelfareData Picked()
    {
        List<WelfareData> list = XCPlayerManager.instance.mWelfareDataList;
        return list.Count > 0 ? list[mPicked % list.Count] : null;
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
            sb.Append(w == Picked() ? "> " : "").Append(COCLocalization.L.GetString(w.mConfigData.title))
              .Append("  ").Append(w.mStatus.ToString())
              .Append("  ").Append(w.mReceiveScore).Append('/').Append(w.mCurScore)
              .Append("  ").Append(EFUtility.ConvertToString(w.mWelfareEndLeftTime));
        }
        m_List.text = sb.ToString();
        for (int i = 0; i < mCards.Count; i++)
            Destroy(mCards[i].gameObject);
        mCards.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            WelfareItemCard card = CocUIUtility.CreateInstance(m_RewardCardPrefab, m_RewardGrid.transform);
            card.InitWelfareResource(EFObjectID.GID_DIAMOND, Mathf.Max(0, list[i].mCurScore - list[i].mReceiveScore) * list[i].mConfigData.gemPerScore);
            mCards.Add(card);
        }
        m_RewardGrid.Reposition();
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
