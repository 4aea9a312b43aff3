// Stand-in for the game server's rankings: player, union, active-union, league and cross-server
// boards, the colosseum (energy, fights, scores) and the cross-server challenge with its log.
using System;
using System.Collections.Generic;
using System.Text.Json;

public static partial class GameServer
{
    /// <summary>Whether the cross-server challenge is open now.</summary>
    public static bool ChallengeOpen = true;
    /// <summary>Challenges each player has.</summary>
    public static int ChallengeTimes = 5;
    /// <summary>Achievement points a defender needs before it can be challenged.</summary>
    public static int ChallengeMinAchievePoint = 3000;
    /// <summary>Achievement points each star of a challenge is worth.</summary>
    public static int ChallengeStarPoint = 10;
    /// <summary>Cross-server challenge fights: [attId, attName, attSrv, attUnion, attFlag, defId, defName, defSrv, defUnion, defFlag, star, time].</summary>
    public static readonly List<object[]> ChallengeLogs = new List<object[]>();
    /// <summary>Achievement points (honour) a player needs to be in the league, as its join tip says.</summary>
    public static int LeagueMinAchievePoint = 100;

    public static int ColosseoStartScore = 1000;
    public static int ColosseoEnergyMax = 5;
    /// <summary>Gems and energy of one energy purchase (the client's buyDiamondCount / buyChallengeCount).</summary>
    public static int ColosseoEnergyGem = 50;
    public static int ColosseoEnergyPack = 5;
    /// <summary>Seconds between energy refills.</summary>
    public static int ColosseoEnergyPeriod = 86400;

    /// <summary>Players ordered by the comparison, best first.</summary>
    private static List<GameServerPlayer> RankedPlayers(Comparison<GameServerPlayer> better, Predicate<GameServerPlayer> filter)
    {
        List<GameServerPlayer> list = new List<GameServerPlayer>();
        foreach (GameServerPlayer p in Players.Values)
        {
            if (filter == null || filter(p))
            {
                list.Add(p);
            }
        }
        list.Sort(delegate(GameServerPlayer a, GameServerPlayer b)
        {
            int c = better(a, b);
            return c != 0 ? c : string.CompareOrdinal(a.Uid, b.Uid);
        });
        return list;
    }

    private static int ByAchievePoint(GameServerPlayer a, GameServerPlayer b)
    {
        return b.AchievePoint.CompareTo(a.AchievePoint);
    }

    private static bool CanBeChallenged(GameServerPlayer attacker, GameServerPlayer defender)
    {
        return ChallengeOpen && attacker != defender && defender.AchievePoint > ChallengeMinAchievePoint
            && (attacker.UnionId == "-1" || attacker.UnionId != defender.UnionId);
    }

    private static Dictionary<string, object> RankRow(GameServerPlayer p, GameServerPlayer viewer, int rank)
    {
        Dictionary<string, object> row = new Dictionary<string, object>();
        row["uid"] = p.Uid;
        row["rank"] = rank;
        row["nickname"] = p.Nickname;
        row["exp"] = p.Exp;
        row["achieve_point"] = p.AchievePoint;
        row["union_id"] = p.UnionId;
        row["name"] = UnionNameOf(p);
        row["flag"] = UnionFlagOf(p);
        row["head"] = p.Head;
        row["can"] = CanBeChallenged(viewer, p) ? 1 : 0;
        return row;
    }

    [Api("leaderboard.getList")]
    private static void LeaderboardGetList(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int start = Math.Max(0, Int(req, "start"));
        int end = Int(req, "end");
        switch (Int(req, "type"))
        {
        case 1:
        {
            // Players of this server by achievement points; s_rank is the rank shown last time.
            List<GameServerPlayer> ranked = RankedPlayers(ByAchievePoint, delegate(GameServerPlayer p) { return p.ServerId == player.ServerId; });
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int i = start; i < ranked.Count && i <= end; i++)
            {
                Dictionary<string, object> row = RankRow(ranked[i], player, i + 1);
                row["s_rank"] = ranked[i].LastRank;
                ranked[i].LastRank = i + 1;
                rows.Add(row);
            }
            res["status"] = ChallengeOpen ? 0 : -1;
            res["left_time"] = player.ChallengeLeft;
            res["players"] = rows;
            break;
        }
        case 2:
        {
            // Unions by reputation; s_rank is last time's place counted from 0 (-1 never shown).
            List<GameServerUnion> unions = new List<GameServerUnion>(Unions.Values);
            unions.Sort(delegate(GameServerUnion a, GameServerUnion b)
            {
                int c = UnionRepute(b.Id).CompareTo(UnionRepute(a.Id));
                return c != 0 ? c : string.CompareOrdinal(a.Id, b.Id);
            });
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int i = start; i < unions.Count && i <= end; i++)
            {
                Dictionary<string, object> row = UnionRow(unions[i]);
                row["rank"] = i + 1;
                row["s_rank"] = unions[i].LastRank;
                unions[i].LastRank = i;
                rows.Add(row);
            }
            res["ret"] = true;
            res["unions"] = rows;
            break;
        }
        case 3:
        {
            // The colosseum: energy, the top players by score and this player's recent fights.
            RefillColosseoEnergy(player);
            List<GameServerPlayer> ranked = RankedPlayers(ByColosseoScore, null);
            List<object[]> leaders = new List<object[]>();
            for (int i = start; i < ranked.Count && i <= end; i++)
            {
                leaders.Add(ColosseoRow(ranked[i], i + 1));
            }
            List<string> recent = new List<string>();
            foreach (object[] fight in player.ColosseoRecent)
            {
                recent.Add(JsonSerializer.Serialize(fight));
            }
            res["code"] = 0;
            res["energy"] = player.ColosseoEnergy;
            res["time"] = player.ColosseoEnergyTs + ColosseoEnergyPeriod;
            res["leaders"] = leaders;
            res["recent"] = recent;
            break;
        }
        case 4:
        {
            // Unions by activity (troops their members sent each other).
            List<GameServerUnion> unions = new List<GameServerUnion>(Unions.Values);
            unions.Sort(delegate(GameServerUnion a, GameServerUnion b)
            {
                int c = UnionActivity(b.Id).CompareTo(UnionActivity(a.Id));
                return c != 0 ? c : string.CompareOrdinal(a.Id, b.Id);
            });
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int i = start; i < unions.Count && i <= end; i++)
            {
                GameServerUnion u = unions[i];
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["id"] = u.Id;
                row["name"] = u.Name;
                row["a"] = UnionActivity(u.Id);
                row["lv"] = u.Level;
                row["cur"] = UnionMembers(u.Id).Count;
                row["max"] = u.MaxNum;
                row["f"] = u.Flag;
                rows.Add(row);
            }
            res["code"] = 0;
            res["unions"] = rows;
            break;
        }
        default:
            res["code"] = -1;
            break;
        }
    }

    [Api("leaderboard.getGlobalList")]
    private static void LeaderboardGetGlobalList(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Every server's players by achievement points; g_rank is the rank shown last time.
        List<GameServerPlayer> ranked = RankedPlayers(ByAchievePoint, null);
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < ranked.Count; i++)
        {
            Dictionary<string, object> row = RankRow(ranked[i], player, i + 1);
            row["g_rank"] = ranked[i].LastGlobalRank;
            row["server_id"] = ranked[i].ServerId;
            ranked[i].LastGlobalRank = i + 1;
            rows.Add(row);
        }
        res["status"] = ChallengeOpen ? 0 : -1;
        res["left_time"] = player.ChallengeLeft;
        res["players"] = rows;
    }

    [Api("leaderboard.getLeagueList")]
    private static void LeaderboardGetLeagueList(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // The players of this player's league by achievement points; under the honour it needs, none.
        if (player.AchievePoint < LeagueMinAchievePoint)
        {
            res["code"] = -1;
            return;
        }
        List<GameServerPlayer> ranked = RankedPlayers(ByAchievePoint, delegate(GameServerPlayer p) { return p.League == player.League && p.AchievePoint >= LeagueMinAchievePoint; });
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < ranked.Count; i++)
        {
            GameServerPlayer p = ranked[i];
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["uid"] = p.Uid;
            row["nickname"] = p.Nickname;
            row["head"] = p.Head;
            row["exp"] = p.Exp;
            row["rank"] = i + 1;
            row["l_rank"] = p.LastLeagueRank;
            row["achieve_point"] = p.AchievePoint;
            if (p.UnionId != "-1")
            {
                row["union_id"] = p.UnionId;
                row["name"] = UnionNameOf(p);
                row["flag"] = UnionFlagOf(p);
            }
            p.LastLeagueRank = i + 1;
            rows.Add(row);
        }
        res["code"] = 0;
        res["players"] = rows;
        res["lv"] = player.League;
    }

    private static int ByColosseoScore(GameServerPlayer a, GameServerPlayer b)
    {
        return b.ColosseoScore.CompareTo(a.ColosseoScore);
    }

    private static object[] ColosseoRow(GameServerPlayer p, int rank)
    {
        object[] row = p.UnionId != "-1"
            ? new object[] { rank, p.Uid, p.Nickname, p.ColosseoScore, p.ColosseoLastRank, UnionNameOf(p), UnionFlagOf(p) }
            : new object[] { rank, p.Uid, p.Nickname, p.ColosseoScore, p.ColosseoLastRank };
        p.ColosseoLastRank = rank;
        return row;
    }

    private static void RefillColosseoEnergy(GameServerPlayer player)
    {
        if (player.ColosseoEnergyTs == 0 || Now - player.ColosseoEnergyTs >= ColosseoEnergyPeriod)
        {
            player.ColosseoEnergy = Math.Max(player.ColosseoEnergy, ColosseoEnergyMax);
            player.ColosseoEnergyTs = Now;
        }
    }

    [Api("leaderboard.startbattle")]
    private static void LeaderboardStartBattle(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        RefillColosseoEnergy(player);
        if (player.ColosseoEnergy <= 0)
        {
            player.ColosseoBattleId = null;
            res["code"] = -1;
            return;
        }
        player.ColosseoEnergy--;
        player.ColosseoBattleId = Guid.NewGuid().ToString("N");
        res["code"] = 0;
        res["b_id"] = player.ColosseoBattleId;
    }

    [Api("leaderboard.endbattle")]
    private static void LeaderboardEndBattle(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // result: the score change the client's rules give (win or loss); the opponent moves the other way.
        string battleId = Str(req, "b_id");
        if (player.ColosseoBattleId == null || battleId != player.ColosseoBattleId)
        {
            res["code"] = -1;
            return;
        }
        player.ColosseoBattleId = null;
        // The score falls no lower than 0: the change is what it really moved.
        int change = Math.Max(-player.ColosseoScore, Int(req, "result"));
        player.ColosseoScore += change;
        GameServerPlayer opponent;
        if (Players.TryGetValue(Str(req, "id") ?? "", out opponent) && opponent != player)
        {
            opponent.ColosseoScore = Math.Max(0, opponent.ColosseoScore - change);
            player.ColosseoRecent.Add(new object[] { 1, opponent.Uid, opponent.Nickname, change, Now });
            opponent.ColosseoRecent.Add(new object[] { -1, player.Uid, player.Nickname, -change, Now });
        }
        res["code"] = 0;
        res["score"] = change;
    }

    [Api("leaderboard.buyenergy")]
    private static void LeaderboardBuyEnergy(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        if (player.Gem < ColosseoEnergyGem)
        {
            res["code"] = -1;
        }
        else
        {
            player.Gem -= ColosseoEnergyGem;
            player.ColosseoEnergy += ColosseoEnergyPack;
            res["code"] = 0;
        }
        res["energy"] = player.ColosseoEnergy;
        res["gem"] = player.Gem;
    }

    [Api("leaderboard.searchHero")]
    private static void LeaderboardSearchHero(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Opponents: the players ranked nearest above and below this one.
        List<GameServerPlayer> ranked = RankedPlayers(ByColosseoScore, null);
        int mine = ranked.IndexOf(player);
        List<object[]> list = new List<object[]>();
        for (int i = Math.Max(0, mine - 3); i < ranked.Count && i <= mine + 3; i++)
        {
            if (ranked[i] != player)
            {
                list.Add(ColosseoRow(ranked[i], i + 1));
            }
        }
        res["code"] = 0;
        res["list"] = list;
    }

    private static Dictionary<string, object> ChallengeData(GameServerPlayer player, string battleId)
    {
        Dictionary<string, object> attack = new Dictionary<string, object>();
        Dictionary<string, object> beattack = new Dictionary<string, object>();
        for (int star = 0; star <= 3; star++)
        {
            attack["star_" + star] = star * ChallengeStarPoint;
            beattack["star_" + star] = -star * ChallengeStarPoint;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["battle_id"] = battleId;
        data["attack"] = attack;
        data["beattack"] = beattack;
        data["gem"] = player.Gem;
        return data;
    }

    [Api("api.challenge")]
    private static void ApiChallenge(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer defender;
        bool found = Players.TryGetValue(Str(req, "op_id") ?? "", out defender);
        int code = 0;
        if (!ChallengeOpen)
        {
            code = -1;
        }
        else if (player.ChallengeBattleId != null)
        {
            code = -2;
        }
        else if (!found)
        {
            code = -3;
        }
        else if (defender == player)
        {
            code = -10;
        }
        else if (player.ChallengeLeft <= 0)
        {
            code = -4;
        }
        else if (IsBeingChallenged(player))
        {
            code = -6;
        }
        else if (player.UnionId != "-1" && player.UnionId == defender.UnionId)
        {
            code = -7;
        }
        else if (IsBeingChallenged(defender))
        {
            code = -9;
        }
        else if (defender.AchievePoint <= ChallengeMinAchievePoint)
        {
            code = -11;
        }
        res["code"] = code;
        if (code != 0)
        {
            return;
        }
        player.ChallengeLeft--;
        player.ChallengeBattleId = Guid.NewGuid().ToString("N");
        player.ChallengeOpponent = defender.Uid;
        player.ChallengeStartPoint = player.AchievePoint;
        res["data"] = ChallengeData(player, player.ChallengeBattleId);
    }

    private static bool IsBeingChallenged(GameServerPlayer p)
    {
        foreach (GameServerPlayer other in Players.Values)
        {
            if (other.ChallengeBattleId != null && other.ChallengeOpponent == p.Uid)
            {
                return true;
            }
        }
        return false;
    }

    [Api("api.endChallenge")]
    private static void ApiEndChallenge(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer defender;
        if (player.ChallengeBattleId == null || !Players.TryGetValue(player.ChallengeOpponent ?? "", out defender))
        {
            res["code"] = -1;
            return;
        }
        int star = Math.Max(0, Math.Min(3, Int(req, "star")));
        string battleId = player.ChallengeBattleId;
        player.ChallengeBattleId = null;
        player.ChallengeOpponent = null;
        // The client's battle save may carry the gain already (from two stars): it counts once.
        player.AchievePoint = player.ChallengeStartPoint + star * ChallengeStarPoint;
        defender.AchievePoint = Math.Max(0, defender.AchievePoint - star * ChallengeStarPoint);
        ChallengeLogs.Add(new object[] { player.Uid, player.Nickname, player.ServerId, UnionNameOf(player), UnionFlagOf(player),
            defender.Uid, defender.Nickname, defender.ServerId, UnionNameOf(defender), UnionFlagOf(defender), star, Now });
        res["code"] = 0;
        res["data"] = ChallengeData(player, battleId);
    }

    [Api("api.getChallengeLog")]
    private static void ApiGetChallengeLog(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // type 1: this player's fights; -1: all.
        bool own = Int(req, "type") == 1;
        List<object[]> logs = new List<object[]>();
        foreach (object[] log in ChallengeLogs)
        {
            if (!own || (string)log[0] == player.Uid || (string)log[5] == player.Uid)
            {
                logs.Add(log);
            }
        }
        res["code"] = 0;
        res["logs"] = logs;
    }
}
