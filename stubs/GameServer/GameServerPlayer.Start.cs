// Stand-in for the game server's player store, start part: the role state the client loads at sign-in
// (purse, levels, heroes, heads, skills), the home base and its layouts, and the lists the home-base
// load chain reads (defence logs, mail, missions, shop). A new account starts as the client expects
// of a new player: no name (the client asks for one), the tutorial at its start, and a small base.
using System.Collections.Generic;

public partial class GameServerPlayer
{
    public int Gold = 1000;
    public int Oil = 1000;
    public int Exp;
    public int AchievePoint;
    /// <summary>The empire-task points ("star") and the red points of the events ("event_score").</summary>
    public int Star;
    /// <summary>Mails read, as the device reports them for the empire's tasks.</summary>
    public int TaskReadMails;
    public int EventScore;
    /// <summary>Gems spent, by the client's reason number ("geu" of cmdsCall).</summary>
    public readonly Dictionary<int, int> GemUsage = new Dictionary<int, int>();
    public long ShieldEnd;
    public double ObstacleTs;
    public bool Castle;
    public int Town = 1;
    /// <summary>0 and up: the tutorial step (a new account starts it); negative once it is done.</summary>
    public int Tutorial;
    public string SoldierLevels = "1;1;1;1;1;1;1;1;1;1";
    public string MagicLevels = "1;1";
    /// <summary>The layouts chosen for matches and for the city war (0: the home base itself).</summary>
    public int MatchMapNo;
    public int CityWarMapNo;
    /// <summary>The head shown (GameServer.DefaultHead is always allowed) and the heads unlocked.</summary>
    public int Head = GameServer.DefaultHead;
    public readonly List<int> Heads = new List<int>();
    /// <summary>Friends brought in; heads of GameServer.HeadNeeds unlock with enough of them.</summary>
    public int Invites;
    /// <summary>Skills owned (item code -> exp) and the ones put to use.</summary>
    public readonly Dictionary<string, int> SkillExp = new Dictionary<string, int>();
    public readonly List<string> SkillUse = new List<string>();
    public string DeviceToken;
    /// <summary>Login refused while another player attacks this base, until this server time.</summary>
    public long UnderAttackUntil;
    /// <summary>Server time of the last sign-off, and the one before this session (the fast log shows what came since).</summary>
    public long LogoutTs;
    public long FastLogSince;

    /// <summary>Online bonus: the steps taken today, the seconds online today (up to OnlineSince, the
    /// server time counting went on from; 0 while signed off) and the day they belong to.</summary>
    public int OnlineStep;
    public int OnlineSeconds;
    public long OnlineSince;
    public long OnlineDay;

    /// <summary>Heroes as setRoleVar/cmdsCall send them: hero_id, level, slot_index, slot_attack_index, hp, exp,
    /// recover_start_time, position, pvp_pos, pvp_id (+ star, equipment_list when other parts set them).</summary>
    public readonly List<Dictionary<string, object>> Heroes = new List<Dictionary<string, object>>();

    /// <summary>The home base: {build_id, object_id, pos, level, upgrade_end, collect_time} per building.</summary>
    public readonly List<Dictionary<string, object>> Buildings = new List<Dictionary<string, object>>();
    /// <summary>Saved layouts by index: building id -> position (-1 left out), and hero id -> position.</summary>
    public readonly Dictionary<int, Dictionary<string, int>> Layouts = new Dictionary<int, Dictionary<string, int>>();
    public readonly Dictionary<int, Dictionary<string, int>> HeroLayouts = new Dictionary<int, Dictionary<string, int>>();

    /// <summary>Attacks on this base, newest last: battle_id and the log fields api.getBattleResult sends.</summary>
    public readonly List<Dictionary<string, object>> Defences = new List<Dictionary<string, object>>();
    /// <summary>Achievements: id -> {compelete_lv, value}.</summary>
    public readonly Dictionary<int, int[]> Missions = new Dictionary<int, int[]>();
    /// <summary>Shop items bought: shop code -> server time of the last purchase.</summary>
    public readonly Dictionary<int, long> ShopBuyTimes = new Dictionary<int, long>();
    /// <summary>The bag: {item_guid, item_code, stack, level, position} per item.</summary>
    public readonly List<Dictionary<string, object>> Items = new List<Dictionary<string, object>>();

    /// <summary>
    /// Counts the time online up to now (a new day starts from nothing); online says whether the
    /// player stays on.
    /// </summary>
    public void CountOnline(long now, bool online)
    {
        long day = now / 86400;
        if (day != OnlineDay)
        {
            OnlineDay = day;
            OnlineStep = 0;
            OnlineSeconds = 0;
            if (OnlineSince > 0 && OnlineSince < day * 86400)
                OnlineSince = day * 86400;
        }
        if (OnlineSince > 0)
            OnlineSeconds += (int)(now - OnlineSince);
        OnlineSince = online ? now : 0;
    }

    /// <summary>
    /// The base a new account starts with (the client makes none): town centre, builder's hut, gold
    /// mine, farm and the empire castle (not yet repaired: Castle stays false), their stores counted
    /// from now. The battle scene counts the castle's troops, so every base holds one.
    /// </summary>
    public void AddStartingBase(long now)
    {
        AddBuilding(1, 13, 20 * 44 + 20, now);
        AddBuilding(2, 1, 20 * 44 + 26, now);
        AddBuilding(3, 2, 16 * 44 + 14, now);
        AddBuilding(4, 3, 20 * 44 + 14, now);
        AddBuilding(5, 12, 25 * 44 + 20, now);
    }

    void AddBuilding(int buildId, int objectId, int pos, long now)
    {
        Dictionary<string, object> b = new Dictionary<string, object>();
        b["build_id"] = buildId;
        b["object_id"] = objectId;
        b["pos"] = pos;
        b["level"] = 1;
        b["upgrade_end"] = 0L;
        b["collect_time"] = now;
        Buildings.Add(b);
    }
}
