using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inbox and rankings window. Its inbox lists the battles fought against the player
/// (BattleLogCardUI); a card's menu opens in the pop-up. The rankings tab asks for the player,
/// union, active-union and cross-server boards (the league board goes to TournamentUI; the
/// cross-server one is listed in rows, ChallengeRankCardUI, whose press challenges), and the
/// challenge log tab lists the cross-server challenge fights (ChallengeLogCardUI). The inbox also
/// lists the gift mails (MailCardUI), whose read button collects them; the achievements tab lists
/// one card per achievement (AchievementCardUI), those to claim first.
/// </summary>
public class EmpireAndRankUI : MonoBehaviour
{
    public static EmpireAndRankUI instance;

    // Wired in the scene.
    public UIGrid m_InboxGrid;
    public BattleLogCardUI m_BattleLogCardPrefab;
    public GameObject m_Popup;
    public UILabel m_RankList;
    public UIGrid m_ChallengeLogGrid;
    public ChallengeLogCardUI m_ChallengeLogCardPrefab;
    public UIGrid m_ChallengeRankGrid;
    public ChallengeRankCardUI m_ChallengeRankCardPrefab;
    public MailCardUI m_MailCardPrefab;
    public UIGrid m_AchievementGrid;
    public AchievementCardUI m_AchievementCardPrefab;

    // Rows asked for on each board.
    public const int RankRows = 50;

    private List<InboxCardUI> mCards = new List<InboxCardUI>();
    // The battle whose menu is open.
    private BattleLogData mPopupData;
    private List<ChallengeLogCardUI> mLogCards = new List<ChallengeLogCardUI>();
    private List<ChallengeRankCardUI> mRankCards = new List<ChallengeRankCardUI>();
    private List<AchievementCardUI> mAchievementCards = new List<AchievementCardUI>();
    private bool mListening;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opened at the home base: the mails and reports are asked for again, and the inbox is
    /// rebuilt when they come (InboxRefreshed).
    /// </summary>
    void OnEnable()
    {
        if (EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete)
            EFGameManager.instance.UpdateAllMails();
    }

    /// <summary>
    /// Rebuilds the inbox from the battle logs last fetched.
    /// </summary>
    public void InboxRefreshed()
    {
        for (int i = 0; i < mCards.Count; i++)
        {
            if (mCards[i] != null)
                Destroy(mCards[i].gameObject);
        }
        mCards.Clear();
        List<BattleLogData> logs = XCPlayerManager.instance.battleLog;
        for (int i = 0; i < logs.Count; i++)
        {
            BattleLogCardUI card = CocUIUtility.CreateInstance(m_BattleLogCardPrefab, m_InboxGrid.transform);
            card.Init(this, logs[i]);
            mCards.Add(card);
        }
        List<EFMailData> mails = XCPlayerManager.instance.mails;
        for (int i = 0; i < mails.Count; i++)
        {
            if (!(mails[i] is EFMailData.SystemGift))
                continue;
            MailCardUI card = CocUIUtility.CreateInstance(m_MailCardPrefab, m_InboxGrid.transform);
            card.Init(this, (EFMailData.SystemGift)mails[i]);
            mCards.Add(card);
        }
        m_InboxGrid.Reposition();
    }

    /// <summary>
    /// An achievement card shows its last step done: the home screen's badge is brought up to
    /// date.
    /// </summary>
    public void AchievementCompletes()
    {
        if (XCGameManager.instance != null && XCGameManager.instance.buildUI != null)
            XCGameManager.instance.buildUI.UpdateAchievementAndTaskClaimable();
    }

    void OnShowPopup(BattleLogData data)
    {
        mPopupData = data;
        m_Popup.SetActive(true);
    }

    void HidePopup()
    {
        mPopupData = null;
        m_Popup.SetActive(false);
    }

    void Listen()
    {
        if (!mListening)
        {
            mListening = true;
            WorseAgent.AddListener(this, OnServerReply);
        }
    }

    void OnDestroy()
    {
        if (mListening && WorseAgent.IsCreated)
            WorseAgent.RemoveListener(this);
    }

    /// <summary>
    /// The rankings tab: every board is asked for again, and shown as its reply comes.
    /// </summary>
    void OnRankClick()
    {
        Listen();
        EvtLBGetTop top = new EvtLBGetTop();
        top.setData(RankRows);
        WorseAgent.PushMessage(top);
        EvtGetTopUnions unions = new EvtGetTopUnions();
        unions.setData(0, RankRows);
        WorseAgent.PushMessage(unions);
        new EvtLBGetTopActive();
        // The union board's award table is fetched once and kept.
        new EvtGetTopUnionsAwardsDetail();
        EvtLBGetChallenge global = new EvtLBGetChallenge();
        global.setData();
        WorseAgent.PushMessage(global);
        EvtGetLeagueLeadboard league = new EvtGetLeagueLeadboard();
        league.setData();
        WorseAgent.PushMessage(league);
    }

    /// <summary>
    /// The challenge log tab: mine only, or every fight.
    /// </summary>
    void OnChallengeLogClick(bool mine)
    {
        Listen();
        EvtLBGetChallengeLog log = new EvtLBGetChallengeLog();
        log.setData(mine);
        WorseAgent.PushMessage(log);
    }

    bool OnServerReply(WWWObject evt)
    {
        if (evt is EvtLBGetTop)
        {
            ((EvtLBGetTop)evt).getData();
            RanksRefreshed();
        }
        else if (evt is EvtGetTopUnions)
        {
            ((EvtGetTopUnions)evt).getData();
        }
        else if (evt is EvtLBGetChallenge)
        {
            ((EvtLBGetChallenge)evt).getData();
            ChallengeRanksRefreshed();
        }
        else if (evt is EvtLBGetChallengeLog)
        {
            ((EvtLBGetChallengeLog)evt).getData();
            ChallengeLogRefreshed();
        }
        else if (evt is EvtGetAllMissions)
        {
            ((EvtGetAllMissions)evt).getData();
            AchievementsRefreshed();
        }
        else if (evt is EvtReadMail && ((EvtReadMail)evt).getData())
        {
            EFGameManager.instance.UpdateAllMails();
        }
        return true;
    }

    /// <summary>
    /// A mail card's read button: the mail's gifts are collected, then the inbox is asked for again.
    /// </summary>
    void OnReadMail(string mailId)
    {
        Listen();
        EvtReadMail read = new EvtReadMail();
        read.setData(mailId);
        WorseAgent.PushMessage(read);
    }

    /// <summary>
    /// The achievements tab: their progress (and the discount events) is asked for again.
    /// </summary>
    void OnAchievementClick()
    {
        Listen();
        EvtGetAllMissions missions = new EvtGetAllMissions();
        missions.setData();
        WorseAgent.PushMessage(missions);
    }

    /// <summary>
    /// One card per achievement, named by its state ('A' to claim, 'B' under way, 'C' done) so the
    /// grid sorts those to claim first.
    /// </summary>
    void AchievementsRefreshed()
    {
        for (int i = 0; i < mAchievementCards.Count; i++)
            Destroy(mAchievementCards[i].gameObject);
        mAchievementCards.Clear();
        AchievementBasePreData[] all = AchievementPreData.sInstance.data;
        for (int i = 0; i < all.Length; i++)
        {
            AchievementCardUI card = CocUIUtility.CreateInstance(m_AchievementCardPrefab, m_AchievementGrid.transform);
            card.name = card.Init(this, all[i]) + all[i].Id.ToString("D3");
            mAchievementCards.Add(card);
        }
        m_AchievementGrid.Reposition();
    }

    /// <summary>
    /// The player board: rank, name, union and achievement points per row.
    /// </summary>
    void RanksRefreshed()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        List<PlayerRankData> ranks = XCPlayerManager.instance.playerRank;
        for (int i = 0; i < ranks.Count; i++)
        {
            if (sb.Length > 0)
                sb.Append('\n');
            sb.Append(ranks[i].Rank).Append(". ").Append(ranks[i].NickName);
            if (!string.IsNullOrEmpty(ranks[i].GuildName))
                sb.Append(" [").Append(ranks[i].GuildName).Append(']');
            sb.Append("  ").Append(ranks[i].ReputationPoint);
        }
        m_RankList.text = sb.ToString();
    }

    void ChallengeRanksRefreshed()
    {
        for (int i = 0; i < mRankCards.Count; i++)
        {
            if (mRankCards[i] != null)
                Destroy(mRankCards[i].gameObject);
        }
        mRankCards.Clear();
        List<ChallengeRankData> ranks = XCPlayerManager.instance.challengeRank;
        for (int i = 0; i < ranks.Count; i++)
        {
            ChallengeRankCardUI card = CocUIUtility.CreateInstance(m_ChallengeRankCardPrefab, m_ChallengeRankGrid.transform);
            card.Init(ranks[i], i);
            mRankCards.Add(card);
        }
        m_ChallengeRankGrid.Reposition();
    }

    void ChallengeLogRefreshed()
    {
        for (int i = 0; i < mLogCards.Count; i++)
        {
            if (mLogCards[i] != null)
                Destroy(mLogCards[i].gameObject);
        }
        mLogCards.Clear();
        List<ChallengeLogData> logs = XCPlayerManager.instance.challengeLog;
        for (int i = 0; i < logs.Count; i++)
        {
            ChallengeLogCardUI card = CocUIUtility.CreateInstance(m_ChallengeLogCardPrefab, m_ChallengeLogGrid.transform);
            card.Init(this, logs[i], i);
            mLogCards.Add(card);
        }
        m_ChallengeLogGrid.Reposition();
    }

    void OnCloseClick()
    {
        HidePopup();
        gameObject.SetActive(false);
    }
}
