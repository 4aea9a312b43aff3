// Stand-in for the game server, battle part: finding an opponent among the stored players, revenge on
// an attacker, the end of a fight (the defender is free again, his shield, his defence report) and the
// battle's map and moves kept for the replay. Each answers from Players and Battles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public static partial class GameServer
{
    /// <summary>How long (seconds) a base found for a fight stays closed to others and to its owner's login.</summary>
    public const long BattleSeconds = 240;
    /// <summary>Shield hours after a defeat, by the share destroyed (40 % and more, 90 % and more).</summary>
    public const int ShieldHoursHalf = 12;
    public const int ShieldHoursFull = 16;
    public static readonly Dictionary<string, GameServerBattle> Battles = new Dictionary<string, GameServerBattle>();
    static int sNextBattle = 1;

    [Api("api.searchOpponent")]
    private static void ApiSearchOpponent(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        if (!player.Online)
        {
            res["opponent_id"] = "-2";
            return;
        }
        EndAttack(player);
        // Those free to be fought: offline, not fought over, unshielded, on this server; the ones
        // found least lately come first, so Next goes round them all.
        GameServerPlayer found = null;
        int foundAge = -1;
        foreach (GameServerPlayer p in Players.Values)
        {
            if (p == player || !CanBeAttacked(p) || p.ServerId != player.ServerId || p.Buildings.Count == 0)
                continue;
            int index = player.Searched.IndexOf(p.Uid);
            int age = index < 0 ? int.MaxValue : player.Searched.Count - index;
            if (age > foundAge)
            {
                found = p;
                foundAge = age;
            }
        }
        if (found == null)
        {
            res["opponent_id"] = "-1";
            return;
        }
        player.Searched.Remove(found.Uid);
        player.Searched.Add(found.Uid);
        GameServerBattle battle = StartBattle(player, found);
        res["opponent_id"] = found.Uid;
        res["battle_id"] = battle.Id;
        res["attack"] = StarTable(battle.Attack);
        res["beattack"] = StarTable(battle.BeAttack);
    }

    [Api("api.revenge")]
    private static void ApiRevenge(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer target;
        Dictionary<string, object> data = new Dictionary<string, object>();
        res["data"] = data;
        res["ret"] = false;
        if (!Players.TryGetValue(Str(req, "appoint_uid") ?? "", out target) || target == player)
        {
            data["status"] = "none";
            return;
        }
        EndAttack(player);
        if (target.Online)
        {
            data["status"] = "online";
            return;
        }
        if (target.UnderAttackUntil > Now)
        {
            data["status"] = "onattack";
            data["time"] = target.UnderAttackUntil - Now;
            return;
        }
        if (target.ShieldEnd > Now)
        {
            data["status"] = "onshield";
            data["time"] = target.ShieldEnd - Now;
            return;
        }
        // The report it came from is revenged: the button goes.
        string from = Str(req, "battle_id");
        foreach (Dictionary<string, object> log in player.Defences)
        {
            if (from != null && Convert.ToString(Field(log, "battle_id"), CultureInfo.InvariantCulture) == from)
                log["is_revenged"] = true;
        }
        GameServerBattle battle = StartBattle(player, target);
        res["ret"] = true;
        data["battle_id"] = battle.Id;
        data["attack"] = StarTable(battle.Attack);
        data["beattack"] = StarTable(battle.BeAttack);
    }

    [Api("api.endBattle")]
    private static void ApiEndBattle(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // The opponent is let go (Next, or the fight is over); no items are won in a match.
        GameServerBattle battle = player.Attacking;
        if (battle != null && (!Has(req, "uid") || Str(req, "uid") == battle.DefenseUid))
            EndAttack(player);
        res["code"] = 0;
        res["items"] = new List<object>();
    }

    [Api("api.saveBattleResult")]
    private static void ApiSaveBattleResult(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // The defender's report of the fight (api.getBattleResult); saved again as the fight goes
        // on, the last one counts.
        GameServerBattle battle;
        GameServerPlayer defender;
        if (!Battles.TryGetValue(Str(req, "battle_id") ?? "", out battle) || battle.AttackUid != player.Uid
            || !Players.TryGetValue(battle.DefenseUid, out defender))
        {
            res["code"] = -1;
            return;
        }
        Dictionary<string, object> log = null;
        foreach (Dictionary<string, object> d in defender.Defences)
        {
            if ((string)d["battle_id"] == battle.Id)
                log = d;
        }
        if (log == null)
        {
            log = new Dictionary<string, object>();
            log["battle_id"] = battle.Id;
            log["is_revenged"] = false;
            defender.Defences.Add(log);
        }
        int star = Math.Max(0, Math.Min(3, Int(req, "star")));
        log["battle_time"] = Now;
        log["achieve_point"] = -battle.BeAttack[star];
        log["attack_uid"] = player.Uid;
        log["nickname"] = player.Nickname;
        log["attack_achieve_point"] = player.AchievePoint;
        log["exp"] = player.Exp;
        log["loot_gold"] = Int(req, "loot_gold");
        log["loot_oil"] = Int(req, "loot_oil");
        log["head"] = player.Head;
        GameServerUnion union;
        if (player.UnionId != "-1" && Unions.TryGetValue(player.UnionId, out union))
        {
            log["union_id"] = union.Id;
            log["name"] = union.Name;
            log["flag"] = union.Flag;
        }
        else
        {
            log["union_id"] = "-1";
        }
        log["version"] = Str(req, "version") ?? "";
        log["star"] = star;
        log["destroy_percent"] = Int(req, "destroy_percent");
        List<object> spend = new List<object>();
        JsonElement list;
        if (req.TryGetProperty("attack_spend", out list) && list.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement a in list.EnumerateArray())
                spend.Add(Plain(a));
        }
        log["attack_spend"] = spend;
        CwSiege(battle, player, Int(req, "destroy_percent"));
        res["code"] = 0;
    }

    [Api("api.beAttackedShield")]
    private static void ApiBeAttackedShield(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerBattle battle = player.Attacking;
        GameServerPlayer defender;
        if (battle == null || Str(req, "uid") != battle.DefenseUid || !Players.TryGetValue(battle.DefenseUid, out defender))
        {
            res["code"] = -1;
            return;
        }
        int score = Int(req, "score");
        int hours = score >= 90 ? ShieldHoursFull : score >= 40 ? ShieldHoursHalf : 0;
        if (hours > 0 && defender.ShieldEnd < Now + hours * 3600L)
            defender.ShieldEnd = Now + hours * 3600L;
        res["code"] = 0;
        res["shield_end_time"] = defender.ShieldEnd;
    }

    [Api("api.saveBattleMap")]
    private static void ApiSaveBattleMap(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // The defender's base and heroes as the fight found them, with what the attacker saw of him.
        GameServerBattle battle;
        GameServerPlayer defender;
        if (!Battles.TryGetValue(Str(req, "battle_id") ?? "", out battle) || battle.AttackUid != player.Uid
            || !Players.TryGetValue(battle.DefenseUid, out defender))
        {
            res["code"] = -1;
            return;
        }
        Dictionary<string, int> layout;
        defender.Layouts.TryGetValue(defender.MatchMapNo, out layout);
        List<Dictionary<string, object>> map = new List<Dictionary<string, object>>();
        foreach (Dictionary<string, object> b in defender.Buildings)
        {
            Dictionary<string, object> e = new Dictionary<string, object>(b);
            int pos;
            if (layout != null && layout.TryGetValue(Convert.ToString(b["build_id"], CultureInfo.InvariantCulture), out pos))
            {
                if (pos < 0)
                    continue;
                e["pos"] = pos;
            }
            map.Add(e);
        }
        Dictionary<string, object> m = new Dictionary<string, object>();
        m["map"] = map;
        Dictionary<string, object> role = new Dictionary<string, object>();
        RoleVar(defender, defender.MatchMapNo, role);
        battle.Saved["map"] = m;
        battle.Saved["gold"] = Int(req, "gold");
        battle.Saved["food"] = Int(req, "food");
        battle.Saved["acheivePoint"] = Int(req, "acheivePoint");
        battle.Saved["hero_list"] = role["hero_list"];
        battle.Saved["banner_id"] = Has(req, "banner_id") ? Int(req, "banner_id") : -1;
        battle.Saved["guild_name"] = Str(req, "guild_name") ?? "";
        res["code"] = 0;
    }

    [Api("api.saveBattleLog")]
    private static void ApiSaveBattleLog(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerBattle battle;
        if (!Battles.TryGetValue(Str(req, "battle_id") ?? "", out battle) || battle.AttackUid != player.Uid)
        {
            res["code"] = -1;
            return;
        }
        Dictionary<string, object> log = new Dictionary<string, object>();
        log["battle_end_time"] = Long(req, "battle_end_time");
        log["battle_rand_seed"] = Long(req, "battle_rand_seed");
        log["battle_init_time"] = Long(req, "battle_init_time");
        List<object> playdata = new List<object>();
        JsonElement list;
        if (req.TryGetProperty("playdata", out list) && list.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement a in list.EnumerateArray())
                playdata.Add(Plain(a));
        }
        log["playdata"] = playdata;
        battle.Saved["log"] = log;
        res["code"] = 0;
    }

    [Api("api.getBattleLog")]
    private static void ApiGetBattleLog(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Only the two who fought may watch it, and only once both the map and the moves are kept.
        GameServerBattle battle;
        if (!Battles.TryGetValue(Str(req, "battle_id") ?? "", out battle) || (battle.AttackUid != player.Uid && battle.DefenseUid != player.Uid)
            || !battle.Saved.ContainsKey("map") || !battle.Saved.ContainsKey("log"))
        {
            res["ret"] = false;
            return;
        }
        foreach (KeyValuePair<string, object> kv in battle.Saved)
            res[kv.Key] = kv.Value;
        res["ret"] = true;
    }

    static bool CanBeAttacked(GameServerPlayer p)
    {
        return !p.Online && p.UnderAttackUntil <= Now && p.ShieldEnd <= Now;
    }

    /// <summary>
    /// Opens a fight: the defender is closed to others (and to his own login) while it lasts; each
    /// star is worth more the stronger the defender is than the attacker.
    /// </summary>
    static GameServerBattle StartBattle(GameServerPlayer attacker, GameServerPlayer defender)
    {
        GameServerBattle battle = new GameServerBattle();
        battle.Id = "b" + (sNextBattle++).ToString(CultureInfo.InvariantCulture);
        battle.AttackUid = attacker.Uid;
        battle.DefenseUid = defender.Uid;
        int full = Math.Max(3, Math.Min(60, 30 + (defender.AchievePoint - attacker.AchievePoint) / 20));
        battle.Attack = new int[4];
        battle.BeAttack = new int[4];
        for (int i = 0; i < 4; i++)
        {
            battle.Attack[i] = full * i / 3;
            battle.BeAttack[i] = Math.Min(defender.AchievePoint, full * i / 3);
        }
        Battles[battle.Id] = battle;
        attacker.Attacking = battle;
        defender.UnderAttackUntil = Now + BattleSeconds;
        return battle;
    }

    static void EndAttack(GameServerPlayer attacker)
    {
        GameServerPlayer defender;
        if (attacker.Attacking != null && Players.TryGetValue(attacker.Attacking.DefenseUid, out defender))
            defender.UnderAttackUntil = 0;
        attacker.Attacking = null;
    }

    static Dictionary<string, object> StarTable(int[] points)
    {
        Dictionary<string, object> t = new Dictionary<string, object>();
        for (int i = 0; i < points.Length; i++)
            t["star_" + i] = points[i];
        return t;
    }
}
