using System.Collections.Generic;
using UnityEngine;
using EZProtocol;

/// <summary>
/// The player and the opponent of the moment, and the lists the server's replies fill (ranks,
/// battle logs, mails, events, welfare, servers …), kept for the screens that show them.
/// </summary>
public class XCPlayerManager
{
    private static XCPlayerManager _instance;
    public static XCPlayerManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCPlayerManager();
            return _instance;
        }
    }

    /// <summary>
    /// The signed-in player.
    /// </summary>
    public static MePlayerData Me
    {
        get { return instance.Player; }
    }

    public MePlayerData Player = new MePlayerData();
    // The base being attacked, visited or replayed.
    public PlayerData Opponent = new PlayerData();

    public BattleData battleData = new BattleData();
    public List<BattleLogData> battleLog = new List<BattleLogData>();
    public List<FastBattleLogData> fastBattleLog = new List<FastBattleLogData>();

    // Leaderboards and challenges.
    public List<PlayerRankData> playerRank = new List<PlayerRankData>();
    public List<ChallengeRankData> challengeRank = new List<ChallengeRankData>();
    public List<ChallengeLogData> challengeLog = new List<ChallengeLogData>();
    public List<GuildRankData> actieveRank = new List<GuildRankData>();
    public List<TournamentRankData> mTournamentRankData = new List<TournamentRankData>();
    public bool challengeFlag = false;
    public int challengeLeftTimes = 0;
    public bool isSingleChallenge = false;

    // Award times of the tournaments (-1: none pending).
    public int PlayerRankAwardTime = -1;
    public int EmpireRankAwardTime = -1;
    public long TournamentEndTime = -1L;

    // Empires (guilds).
    public List<GuildRankData> guildRank = new List<GuildRankData>();
    public List<GuildJoinData> guildJoin = new List<GuildJoinData>();
    public List<GuildJoinData> guildSearch = new List<GuildJoinData>();
    public GuildDetailData guildDetail = new GuildDetailData();
    public List<InvitePlayerData> invitePlayers = new List<InvitePlayerData>();

    // Mail, news, shop.
    public List<EFMailData> mails = new List<EFMailData>();
    public List<Announcement> announcemnets = new List<Announcement>();
    public ItemPredefinedData items
    {
        get { return ItemPredefinedData.Instance; }
    }
    // Percent of the normal price of the three discounted shop offers (100: no discount).
    public int ShopDZGift = 100;
    public int ShopDZExchangeRed = 100;
    public int ShopDZExchangeMedal = 100;

    // Events.
    public List<DiscntEventData> eventDataList = new List<DiscntEventData>();
    public List<DailyTaskPreData> mDailyTaskList = new List<DailyTaskPreData>();
    public List<DailyTaskConfigData> mDailyTaskConfigList = new List<DailyTaskConfigData>();
    public List<WelfareData> mWelfareDataList = new List<WelfareData>();

    // Troops and spells trained and stored.
    public TrainingData mArmyData = new TrainingData(false);
    public TrainingData mMagicData = new TrainingData(true);

    // Online reward: step reached, seconds online before the last sync and when that sync was.
    public WorseInt OnlineRewardStep = int.MaxValue;
    public int OnlineTotleTime = 0;
    public int OnlineTimeStamp = 0;

    // Servers to choose from.
    public List<ServerData> mServerDataList = new List<ServerData>();

    // City battle.
    public CWCityData CityBattleCityData;
    public int CityBattleHP = 0;

    /// <summary>
    /// Everything back to a new run (the game is reset).
    /// </summary>
    public void Reset()
    {
        _instance = new XCPlayerManager();
        // The bag and the heroes belong to the player signed in: the next sign-in starts empty.
        XCItemDataManager.Instance.SelfData = new XCItemDataManager.SelfItemData();
    }

    /// <summary>
    /// Seconds the player has been online today: the total at the last sync plus the time since.
    /// </summary>
    public int GetOnlineTime()
    {
        return OnlineTotleTime + (int)(EFGlobal.ServerTimeStamp - OnlineTimeStamp);
    }

    /// <summary>
    /// Gems a hero's recovery costs (full price gems): lowered by a running hero recovery
    /// discount event, whose value is the percent taken off.
    /// </summary>
    public int GetHeroRecoverDiscount(EFObjectID heroID, int gems)
    {
        for (int i = 0; i < eventDataList.Count; i++)
        {
            DiscntEventData e = eventDataList[i];
            if (e.eventType != EmpireForce.DiscountEventType.HeroRecoverDiscount || !e.isCurEvent())
                continue;
            if (e.targetID != EFObjectID.ID_None && e.targetID != heroID)
                continue;
            int off = (int)e.discountValue;
            if (off < 0)
                off = 0;
            if (off > 100)
                off = 100;
            return Mathf.CeilToInt(gems * (100 - off) / 100f);
        }
        return gems;
    }

    public DailyTaskConfigData GetTaskConfigData(EFObjectID taskID)
    {
        for (int i = 0; i < mDailyTaskConfigList.Count; i++)
        {
            if (mDailyTaskConfigList[i].taskID == taskID)
                return mDailyTaskConfigList[i];
        }
        return null;
    }

    /// <summary>
    /// The client's description of a welfare event, or null for one this version does not know.
    /// </summary>
    public WelfareConfigData getWelfareConfigData(EFObjectID welfareID)
    {
        WelfareConfigAssets assets = WelfareConfigAssets.Instance;
        return assets != null ? assets.GetConfig(welfareID) : null;
    }

    const string NewsSeenKey = "NewsSeen";

    /// <summary>
    /// News published since the player last opened the news.
    /// </summary>
    public int CheckNewsCount()
    {
        int seen = PlayerPrefs.GetInt(NewsSeenKey + Player.GUID, 0);
        int n = 0;
        for (int i = 0; i < announcemnets.Count; i++)
        {
            if (announcemnets[i].TimeStamp > seen)
                n++;
        }
        return n;
    }

    /// <summary>
    /// The player has seen every news item there is now.
    /// </summary>
    public void SetNewsRead()
    {
        int last = PlayerPrefs.GetInt(NewsSeenKey + Player.GUID, 0);
        for (int i = 0; i < announcemnets.Count; i++)
        {
            if (announcemnets[i].TimeStamp > last)
                last = announcemnets[i].TimeStamp;
        }
        PlayerPrefs.SetInt(NewsSeenKey + Player.GUID, last);
    }
}
