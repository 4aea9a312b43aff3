// Stand-in for the game server, city-war part: the factions, the cities of the war's world
// (cw2.*), the war fights' end (cw2.endAttack), the city battle's start (cw.beginAttack) and its
// damage to the city (from api.saveBattleResult), answered from the stored cities and players.
// The world's map (cities, tiers, links) is the game's own data file, Data/CityWar2.json, and the
// tiers' full defence is the game's Data/CityWar.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static partial class GameServer
{
    public const int CwFullHp = 10000;
    public const int CwPowers = 3;
    /// <summary>Seconds between two attacks of a player, as the client waits (GetLastBattleTime).</summary>
    public const int CwAttackWait = 150;
    /// <summary>Seconds a war fight lasts at most; then both players are free again.</summary>
    public const int CwFightSeconds = 180;

    public static readonly Dictionary<int, GameServerCity> CwCities = new Dictionary<int, GameServerCity>();
    public static long CwWarStart;
    public static long CwWarEnd;
    public static int CwRecHpPerSec;
    /// <summary>Attacks made by each faction (index 1..3).</summary>
    public static readonly int[] CwAttacks = new int[CwPowers + 1];
    /// <summary>A city's full defence, by its tier.</summary>
    static readonly List<int> CwTierDefense = new List<int>();
    /// <summary>What an attack adds to its faction's score and to its player's (his medals).</summary>
    public const int CwAttackScore = 10;

    /// <summary>
    /// Builds the world on first use: each faction holds the city of its own number (its capital),
    /// the others are neutral; the war runs a week from then.
    /// </summary>
    public static void CwEnsureWorld()
    {
        if (CwCities.Count > 0)
            return;
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "CityWar.json");
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            foreach (JsonElement tier in doc.RootElement.GetProperty("m_Tiers").EnumerateArray())
                CwTierDefense.Add(tier.GetProperty("m_MaxDefense").GetInt32());
        }
        path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "CityWar2.json");
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            CwRecHpPerSec = (int)doc.RootElement.GetProperty("m_RecHpPerSec").GetDouble();
            foreach (JsonElement c in doc.RootElement.GetProperty("m_Cities").EnumerateArray())
            {
                GameServerCity city = new GameServerCity();
                city.Id = c.GetProperty("m_Id").GetInt32();
                city.Tier = c.GetProperty("m_Tier").GetInt32();
                city.Power = city.Id <= CwPowers ? city.Id : 0;
                city.Defense = CwFullDefense(city);
                List<int> links = new List<int>();
                foreach (JsonElement l in c.GetProperty("m_Connections").EnumerateArray())
                    links.Add(l.GetInt32());
                city.Links = links.ToArray();
                CwCities[city.Id] = city;
            }
        }
        CwWarStart = Now;
        CwWarEnd = Now + 7 * 86400;
    }

    static int CwFullDefense(GameServerCity city)
    {
        return CwTierDefense[city.Tier];
    }

    /// <summary>
    /// The player's health now, regained since CwRecoverTs and kept there (no regain in a fight,
    /// nor in the wait after his own attack, as the client counts it).
    /// </summary>
    static int CwHpNow(GameServerPlayer p)
    {
        if (p.CwFightWith == null && Now > p.CwAtkTs + CwAttackWait)
        {
            long hp = p.CwHp + (Now - Math.Max(p.CwRecoverTs, p.CwAtkTs + CwAttackWait)) * CwRecHpPerSec;
            p.CwHp = (int)Math.Min(CwFullHp, hp);
        }
        p.CwRecoverTs = Now;
        return p.CwHp;
    }

    /// <summary>
    /// Ends the war fights that have run their length.
    /// </summary>
    static void CwEndFights()
    {
        foreach (GameServerPlayer p in Players.Values)
        {
            GameServerPlayer e;
            if (p.CwFightWith != null && p.CwFightAttacker && Now - p.CwAtkTs >= CwFightSeconds)
            {
                if (Players.TryGetValue(p.CwFightWith, out e))
                    e.CwFightWith = null;
                p.CwFightWith = null;
            }
        }
    }

    static bool CwLinked(int a, int b)
    {
        GameServerCity city;
        return CwCities.TryGetValue(a, out city) && Array.IndexOf(city.Links, b) >= 0;
    }

    [Api("cw2.getPowers")]
    private static void Cw2GetPowers(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        List<Dictionary<string, object>> powers = new List<Dictionary<string, object>>();
        for (int power = 1; power <= CwPowers; power++)
        {
            int cities = 0;
            foreach (GameServerCity c in CwCities.Values)
                if (c.Power == power) cities++;
            int members = 0;
            foreach (GameServerPlayer p in Players.Values)
                if (p.CwPower == power) members++;
            powers.Add(new Dictionary<string, object> { { "power", power }, { "score", cities * 100 + CwAttacks[power] * CwAttackScore },
                { "cities", cities }, { "members", members } });
        }
        int unionPower = 0;
        foreach (GameServerPlayer p in Players.Values)
        {
            if (p != player && p.CwPower != 0 && player.UnionId != "-1" && p.UnionId == player.UnionId)
                unionPower = p.CwPower;
        }
        res["code"] = 0;
        res["open"] = Now < CwWarEnd;
        res["powers"] = powers;
        res["power"] = player.CwPower;
        res["union_power"] = unionPower;
    }

    /// <summary>
    /// Joins a faction once; the player starts in its capital at full health.
    /// </summary>
    [Api("cw2.addPower")]
    private static void Cw2AddPower(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        int power = Int(req, "power");
        if (player.CwPower != 0 || power < 1 || power > CwPowers || Now >= CwWarEnd)
        {
            res["code"] = -1;
            return;
        }
        player.CwPower = power;
        player.CwCity = power;
        player.CwHp = CwFullHp;
        player.CwRecoverTs = Now;
        res["code"] = 0;
    }

    [Api("cw2.getCities")]
    private static void Cw2GetCities(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        if (player.CwPower == 0)
        {
            res["code"] = -1;
            return;
        }
        List<Dictionary<string, object>> cities = new List<Dictionary<string, object>>();
        foreach (GameServerCity c in CwCities.Values)
        {
            bool battle = false;
            foreach (GameServerPlayer p in Players.Values)
                if (p.CwJoined == c.Id && p.CwPower != c.Power) battle = true;
            cities.Add(new Dictionary<string, object> { { "id", c.Id }, { "power", c.Power }, { "defense", c.Defense }, { "battle", battle } });
        }
        res["code"] = 0;
        res["cities"] = cities;
        res["city"] = player.CwCity;
        res["hp"] = CwHpNow(player);
        res["recover_ts"] = player.CwRecoverTs;
        res["atk_ts"] = player.CwAtkTs;
    }

    /// <summary>
    /// The war alternates hour-long battle phases from its start until its end.
    /// </summary>
    [Api("cw2.getTime")]
    private static void Cw2GetTime(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        res["code"] = 0;
        if (Now >= CwWarEnd)
        {
            res["status"] = 0;
            res["battle_end"] = CwWarEnd;
        }
        else
        {
            res["status"] = 3;
            res["battle_end"] = CwWarStart + ((Now - CwWarStart) / 3600 + 1) * 3600;
        }
        res["war_end"] = CwWarEnd;
    }

    /// <summary>
    /// The faction's tasks, counted from the world: cities held and attacks made.
    /// </summary>
    [Api("cw2.getTasks")]
    private static void Cw2GetTasks(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        if (player.CwPower == 0)
        {
            res["code"] = -1;
            return;
        }
        int held = 0;
        foreach (GameServerCity c in CwCities.Values)
            if (c.Power == player.CwPower) held++;
        List<Dictionary<string, object>> tasks = new List<Dictionary<string, object>>();
        tasks.Add(new Dictionary<string, object> { { "id", 1 }, { "desc", "Hold 4 cities" }, { "cur", held }, { "max", 4 }, { "reward", 100 } });
        tasks.Add(new Dictionary<string, object> { { "id", 2 }, { "desc", "Attack 3 times" }, { "cur", CwAttacks[player.CwPower] }, { "max", 3 }, { "reward", 50 } });
        res["code"] = 0;
        res["tasks"] = tasks;
    }

    /// <summary>
    /// A walk from where the player stands (or from a city of the walk in progress) along linked
    /// cities, through the player's faction's cities only; one of its ends must be the faction's.
    /// </summary>
    [Api("cw2.move")]
    private static void Cw2Move(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        List<int> path = new List<int>();
        JsonElement arr;
        if (req.TryGetProperty("path", out arr) && arr.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement e in arr.EnumerateArray())
                path.Add(e.ValueKind == JsonValueKind.String ? int.Parse(e.GetString()) : (int)e.GetDouble());
        }
        res["code"] = -1;
        if (player.CwPower == 0 || player.CwJoined != 0 || path.Count < 2)
            return;
        if (path[0] != player.CwCity && !player.CwPath.Contains(path[0]))
            return;
        for (int i = 0; i < path.Count; i++)
        {
            if (!CwCities.ContainsKey(path[i]))
                return;
            if (i > 0 && !CwLinked(path[i - 1], path[i]))
                return;
            if (i > 0 && i < path.Count - 1 && CwCities[path[i]].Power != player.CwPower)
                return;
        }
        if (CwCities[path[0]].Power != player.CwPower && CwCities[path[path.Count - 1]].Power != player.CwPower)
            return;
        player.CwCity = path[0];
        player.CwPath.Clear();
        player.CwPath.AddRange(path);
        res["code"] = 0;
    }

    [Api("cw2.reach")]
    private static void Cw2Reach(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int city = Int(req, "city_id");
        if (player.CwPath.Count == 0 || player.CwPath[player.CwPath.Count - 1] != city)
        {
            res["code"] = -1;
            return;
        }
        player.CwCity = city;
        player.CwPath.Clear();
        res["code"] = 0;
        res["city"] = city;
    }

    /// <summary>
    /// Joins the battle of the city the player stands in: as a defender in his faction's city,
    /// else as an attacker.
    /// </summary>
    [Api("cw2.joinCity")]
    private static void Cw2JoinCity(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        int city = Int(req, "city_id");
        if (player.CwPower == 0 || city != player.CwCity || player.CwPath.Count > 0 || !CwCities.ContainsKey(city))
        {
            res["code"] = -1;
            return;
        }
        player.CwJoined = city;
        res["code"] = 0;
        res["attack"] = CwCities[city].Power != player.CwPower;
        CwNotifyCity(CwCities[city]);
    }

    [Api("cw2.leftCity")]
    private static void Cw2LeftCity(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEndFights();
        if (player.CwJoined == 0 || player.CwJoined != Int(req, "city_id"))
        {
            res["code"] = -1;
            return;
        }
        if (player.CwFightWith != null)
        {
            res["code"] = -2;
            return;
        }
        GameServerCity left = CwCities[player.CwJoined];
        player.CwJoined = 0;
        res["code"] = 0;
        CwNotifyCity(left);
    }

    static Dictionary<string, object> CwWaiting(GameServerPlayer p)
    {
        return new Dictionary<string, object> { { "uid", p.Uid }, { "name", p.Nickname }, { "exp", p.Exp }, { "head", p.Head },
            { "power", p.CwPower }, { "status", p.CwFightWith == null ? 0 : 1 }, { "hp", CwHpNow(p) } };
    }

    [Api("cw2.getCity")]
    private static void Cw2GetCity(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEndFights();
        CwEnsureWorld();
        GameServerCity city;
        if (!CwCities.TryGetValue(Int(req, "city_id"), out city) || player.CwJoined != city.Id)
        {
            res["code"] = -1;
            return;
        }
        List<Dictionary<string, object>> attackers = new List<Dictionary<string, object>>();
        List<Dictionary<string, object>> defenders = new List<Dictionary<string, object>>();
        List<Dictionary<string, object>> fights = new List<Dictionary<string, object>>();
        foreach (GameServerPlayer p in Players.Values)
        {
            if (p.CwJoined != city.Id)
                continue;
            (p.CwPower == city.Power ? defenders : attackers).Add(CwWaiting(p));
            GameServerPlayer e;
            if (p.CwFightWith != null && p.CwFightAttacker && Players.TryGetValue(p.CwFightWith, out e))
            {
                fights.Add(new Dictionary<string, object> { { "uid", p.Uid }, { "name", p.Nickname }, { "power", p.CwPower }, { "hp", p.CwHp },
                    { "e_uid", e.Uid }, { "e_name", e.Nickname }, { "e_power", e.CwPower }, { "e_hp", e.CwHp } });
            }
        }
        res["code"] = 0;
        res["attack"] = city.Power != player.CwPower;
        res["hp"] = CwHpNow(player);
        res["recover_ts"] = player.CwRecoverTs;
        res["atk_ts"] = player.CwAtkTs;
        res["attackers"] = attackers;
        res["defenders"] = defenders;
        res["fights"] = fights;
    }

    /// <summary>
    /// Starts a fight with a free player of the other side of the same city battle; the attacker
    /// needs 30% health (else -2) and CwAttackWait seconds since his last attack (else -3); neither
    /// he (-4) nor the enemy (-5) may be in a fight.
    /// </summary>
    [Api("cw2.beginAttack")]
    private static void Cw2BeginAttack(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEndFights();
        int city = Int(req, "city_id");
        GameServerPlayer enemy;
        if (player.CwJoined == 0 || player.CwJoined != city
            || !Players.TryGetValue(Str(req, "uid") ?? "", out enemy) || enemy.CwJoined != city
            || (CwCities[city].Power == player.CwPower) == (CwCities[city].Power == enemy.CwPower))
        {
            res["code"] = -1;
            return;
        }
        if (player.CwFightWith != null || enemy.CwFightWith != null)
        {
            res["code"] = player.CwFightWith != null ? -4 : -5;
            return;
        }
        if (CwHpNow(player) * 10 < CwFullHp * 3)
        {
            res["code"] = -2;
            return;
        }
        if (player.CwAtkTs != 0 && Now - player.CwAtkTs < CwAttackWait)
        {
            res["code"] = -3;
            return;
        }
        player.CwFightWith = enemy.Uid;
        player.CwFightAttacker = true;
        enemy.CwHp = CwHpNow(enemy);
        enemy.CwFightWith = player.Uid;
        enemy.CwFightAttacker = false;
        player.CwAtkTs = Now;
        CwAttacks[player.CwPower]++;
        player.CwAttackCount++;
        res["code"] = 0;
        res["hp"] = player.CwHp;
        res["e_hp"] = enemy.CwHp;
        res["atk_ts"] = player.CwAtkTs;
    }

    /// <summary>
    /// The attacker's client reports how his war fight ended: the stars (any for a win) and the
    /// share (percent) of each side's strength left. A fight ends only when one side has nothing
    /// left. Each one's health, kept since the fight began, shrinks to the share his side has
    /// left; a winning attacker takes a twentieth of the loser's gold per star.
    /// </summary>
    [Api("cw2.endAttack")]
    private static void Cw2EndAttack(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEndFights();
        GameServerPlayer enemy;
        int star = Int(req, "star");
        double hp = Double(req, "hp"), eHp = Double(req, "e_hp");
        if (player.CwFightWith == null || !player.CwFightAttacker || !Players.TryGetValue(player.CwFightWith, out enemy)
            || Str(req, "uid") != enemy.Uid || star < 0 || star > 3 || hp < 0 || hp > 100 || eHp < 0 || eHp > 100
            || (star > 0 ? eHp : hp) > 0)
        {
            res["code"] = -1;
            return;
        }
        player.CwHp = (int)(player.CwHp * hp / 100);
        enemy.CwHp = (int)(enemy.CwHp * eHp / 100);
        player.CwRecoverTs = enemy.CwRecoverTs = Now;
        player.CwFightWith = enemy.CwFightWith = null;
        int loot = (int)((long)enemy.Gold * star / 20);
        enemy.Gold -= loot;
        player.Gold += loot;
        res["code"] = 0;
        res["hp"] = player.CwHp;
        res["recover_ts"] = player.CwRecoverTs;
        res["e_hp"] = enemy.CwHp;
        res["loot"] = loot;
    }

    /// <summary>
    /// A city battle on a city of another faction, reached along linked cities: the defence left
    /// and the defender, a player of the holding faction, whose city-war base is fought in a
    /// battle like any other (its id and stars' points), which also besieges the city.
    /// </summary>
    [Api("cw.beginAttack")]
    private static void CwBeginAttack(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        CwEnsureWorld();
        res["code"] = -1;
        GameServerCity city;
        if (player.CwPower == 0 || !CwCities.TryGetValue(Int(req, "city_id"), out city) || city.Power == player.CwPower)
            return;
        List<int> path = new List<int>();
        JsonElement arr;
        if (req.TryGetProperty("path", out arr) && arr.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement e in arr.EnumerateArray())
                path.Add(e.ValueKind == JsonValueKind.String ? int.Parse(e.GetString()) : (int)e.GetDouble());
        }
        if (path.Count < 2 || path[0] != player.CwCity || path[path.Count - 1] != city.Id)
            return;
        for (int i = 1; i < path.Count; i++)
        {
            if (!CwLinked(path[i - 1], path[i]) || (i < path.Count - 1 && CwCities[path[i]].Power != player.CwPower))
                return;
        }
        GameServerPlayer defender = null;
        foreach (GameServerPlayer p in Players.Values)
        {
            if (city.Power != 0 && p.CwPower == city.Power && p.CwCity == city.Id)
                defender = p;
        }
        if (defender == null)
            return;
        EndAttack(player);
        GameServerBattle battle = StartBattle(player, defender);
        battle.CwCity = city.Id;
        res["code"] = 0;
        res["hp"] = city.Defense;
        res["uid"] = defender.Uid;
        res["battle_id"] = battle.Id;
        res["attack"] = StarTable(battle.Attack);
        res["beattack"] = StarTable(battle.BeAttack);
    }

    /// <summary>
    /// A city battle's damage (the share of the defender's base destroyed, api.saveBattleResult)
    /// costs the city that share of its full defence, as the client's bar shows it
    /// (CityWarData.ConvertDamagePercent2DefenseLoss); results are saved again as a battle goes
    /// on, so only what is new is taken. A city left without defence passes to the attacker's
    /// faction, at full defence.
    /// </summary>
    static void CwSiege(GameServerBattle battle, GameServerPlayer attacker, int destroyPercent)
    {
        GameServerCity city;
        if (battle.CwCity == 0 || !CwCities.TryGetValue(battle.CwCity, out city) || city.Power == attacker.CwPower)
            return;
        int loss = Math.Max(0, Math.Min(100, destroyPercent)) * CwFullDefense(city) / 100;
        if (loss <= battle.CwLoss)
            return;
        city.Defense -= loss - battle.CwLoss;
        battle.CwLoss = loss;
        if (city.Defense <= 0)
        {
            city.Power = attacker.CwPower;
            city.Defense = CwFullDefense(city);
        }
        CwNotifyCity(city);
    }
}
