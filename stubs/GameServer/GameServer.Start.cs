// Stand-in for the game server, start part: the player's role state (getRoleVar, setRoleVar, the
// periodic cmdsCall and the small role calls), the home base and its layouts, and the home-base load
// chain (defence logs, mail, shop, achievements, award times). Each answers from GameServerPlayer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public static partial class GameServer
{
    /// <summary>How far (seconds) a client's clock ("ct" of cmdsCall) may be from the server's.</summary>
    public const long ClockTolerance = 3600;
    /// <summary>The head a player has without unlocking it.</summary>
    public const int DefaultHead = 3001;
    public const int BuildingCells = 44 * 44;
    public const int AvatarCells = 132 * 132;

    /// <summary>When set, the only client version let in (others get login -2).</summary>
    public static string LoginVersion;
    /// <summary>Shop discounts in percent: gifts, red-point exchange, medal exchange.</summary>
    public static int DiscountGift = 100;
    public static int DiscountRed = 100;
    public static int DiscountMedal = 100;
    /// <summary>Heads that need friends brought in: head id -> invites needed.</summary>
    public static readonly Dictionary<int, int> HeadNeeds = new Dictionary<int, int>();
    /// <summary>Server times of the next ranking awards (0: none planned).</summary>
    public static long PlayerAwardTime;
    public static long UnionAwardTime;
    public static long HeroAwardTime;
    public static long LeagueAwardTime;

    #region Role state

    [Api("api.getRoleVar")]
    private static void ApiGetRoleVar(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        string name = Str(req, "var_name");
        if (name == "gem")
        {
            res["code"] = 0;
            res["gem"] = player.Gem;
        }
        else if (name == "hero_list")
        {
            Dictionary<string, int> hpos;
            player.HeroLayouts.TryGetValue(Int(req, "li"), out hpos);
            List<Dictionary<string, object>> heroes = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> h in player.Heroes)
            {
                Dictionary<string, object> e = new Dictionary<string, object>();
                e["hero_id"] = h["hero_id"];
                e["position"] = HeroPosition(h, hpos);
                heroes.Add(e);
            }
            res["code"] = 0;
            res["hero_list"] = heroes;
        }
        else if (name == "lim,licw")
        {
            res["code"] = 0;
            res["lim"] = player.MatchMapNo;
            res["licw"] = player.CityWarMapNo;
        }
        else if (name == "$p" || name == "$o" || name == "$f")
        {
            GameServerPlayer target = player;
            if (name != "$p" && !Players.TryGetValue(Str(req, "uid") ?? "", out target))
            {
                res["code"] = -1;
                return;
            }
            // Another's heroes stand as his match (or city-war) layout places them; one's own at home,
            // as api.getAllBuildData places the buildings.
            int layout = -1;
            if (target != player)
            {
                layout = Str(req, "li") == "cw" ? target.CityWarMapNo : target.MatchMapNo;
            }
            RoleVar(target, layout, res);
            if (target == player)
            {
                player.CountOnline(Now, true);
                res["online"] = new long[] { player.OnlineStep, player.OnlineSeconds, Now };
            }
            // One's own bag comes with one's role data: the heroes' worn items are found in it.
            if (target == player)
                res["items"] = new List<Dictionary<string, object>>(player.Items);
        }
        else
        {
            res["code"] = -1;
        }
    }

    static void RoleVar(GameServerPlayer p, int layout, Dictionary<string, object> res)
    {
        res["code"] = 0;
        res["uid"] = p.Uid;
        res["nickname"] = p.Nickname;
        res["gem"] = p.Gem;
        res["achieve_point"] = p.AchievePoint;
        res["exp"] = p.Exp;
        res["gold"] = p.Gold;
        res["oil"] = p.Oil;
        res["shield_end_time"] = p.ShieldEnd;
        res["obstacle_update_ts"] = p.ObstacleTs;
        res["union"] = UnionRoleVar(p);
        if (p.UnionLeftTs != 0)
            res["union_left_ts"] = p.UnionLeftTs;
        res["solider_levels"] = p.SoldierLevels;
        res["maglvs"] = p.MagicLevels;
        if (layout < 0)
            res["tr"] = TrainingRoleVar(p);
        res["tutorial"] = p.Tutorial;
        res["star"] = p.Star;
        res["event_score"] = p.EventScore;

        Dictionary<string, int> hpos = null;
        if (layout >= 0)
        {
            p.HeroLayouts.TryGetValue(layout, out hpos);
        }
        List<Dictionary<string, object>> heroes = new List<Dictionary<string, object>>();
        foreach (Dictionary<string, object> h in p.Heroes)
        {
            Dictionary<string, object> e = new Dictionary<string, object>(h);
            SetDefault(e, "level", 1);
            SetDefault(e, "slot_index", 0);
            SetDefault(e, "star", 0);
            SetDefault(e, "hp", 0);
            SetDefault(e, "exp", 0);
            SetDefault(e, "recover_start_time", 0);
            SetDefault(e, "pvp_pos", -1);
            SetDefault(e, "pvp_id", 0);
            e["position"] = HeroPosition(h, hpos);
            heroes.Add(e);
        }
        res["hero_list"] = heroes;

        Dictionary<string, object> head = new Dictionary<string, object>();
        head["id"] = p.Head;
        head["ids"] = new List<int>(p.Heads);
        res["head"] = head;

        List<object[]> skills = new List<object[]>();
        foreach (KeyValuePair<string, int> s in p.SkillExp)
        {
            skills.Add(new object[] { s.Key, s.Value });
        }
        Dictionary<string, object> skill = new Dictionary<string, object>();
        skill["skills"] = skills;
        skill["use"] = new List<string>(p.SkillUse);
        res["skill"] = skill;
    }

    static object HeroPosition(Dictionary<string, object> hero, Dictionary<string, int> hpos)
    {
        int pos;
        if (hpos != null && hpos.TryGetValue(Convert.ToString(hero["hero_id"], CultureInfo.InvariantCulture), out pos))
        {
            return pos;
        }
        object home;
        return hero.TryGetValue("position", out home) ? home : -1;
    }

    static void SetDefault(Dictionary<string, object> d, string key, object value)
    {
        if (!d.ContainsKey(key) || d[key] == null)
        {
            d[key] = value;
        }
    }

    [Api("api.setRoleVar")]
    private static void ApiSetRoleVar(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // With a uid the attacker writes back what the battle took from that player.
        GameServerPlayer target = Target(req, player);
        if (target == null)
        {
            res["code"] = -1;
            return;
        }
        SetRole(req, target);
        res["code"] = 0;
    }

    /// <summary>The role fields setRoleVar and cmdsCall carry, each only when sent.</summary>
    static void SetRole(JsonElement req, GameServerPlayer p)
    {
        if (Has(req, "nickname"))
            p.Nickname = Str(req, "nickname");
        if (Has(req, "oil"))
            p.Oil = Int(req, "oil");
        if (Has(req, "gold"))
            p.Gold = Int(req, "gold");
        if (Has(req, "exp"))
            p.Exp = Int(req, "exp");
        if (Has(req, "achieve_point"))
            p.AchievePoint = Int(req, "achieve_point");
        if (Has(req, "castle"))
            p.Castle = Str(req, "castle") == "true" || Int(req, "castle") != 0;
        if (Has(req, "solider_levels"))
            p.SoldierLevels = Str(req, "solider_levels");
        if (Has(req, "maglvs"))
            p.MagicLevels = Str(req, "maglvs");
        if (Has(req, "obstacle_update_ts"))
            p.ObstacleTs = Double(req, "obstacle_update_ts");
        if (Has(req, "town"))
            p.Town = Int(req, "town");
        if (Has(req, "tutorial"))
            p.Tutorial = Int(req, "tutorial");
        if (Has(req, "single"))
            p.Single = Int(req, "single");
        JsonElement heroes;
        if (req.TryGetProperty("hero_list", out heroes) && heroes.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement h in heroes.EnumerateArray())
            {
                Dictionary<string, object> sent = Plain(h) as Dictionary<string, object>;
                if (sent == null || !sent.ContainsKey("hero_id"))
                    continue;
                Dictionary<string, object> stored = FindHero(p, Convert.ToInt32(sent["hero_id"]));
                if (stored == null)
                {
                    stored = new Dictionary<string, object>();
                    p.Heroes.Add(stored);
                }
                foreach (KeyValuePair<string, object> kv in sent)
                {
                    stored[kv.Key] = kv.Value;
                }
            }
        }
    }

    static Dictionary<string, object> FindHero(GameServerPlayer p, int heroId)
    {
        foreach (Dictionary<string, object> h in p.Heroes)
        {
            if (Convert.ToInt32(h["hero_id"]) == heroId)
                return h;
        }
        return null;
    }

    [Api("api.cmdsCall")]
    private static void ApiCmdsCall(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // A client whose clock runs far from the server's is stopped before anything is stored.
        if (Has(req, "ct") && Math.Abs(Long(req, "ct") - Now) > ClockTolerance)
        {
            res["code"] = -1;
            return;
        }
        DeleteBuildings(req, player);
        SetBuildings(req, player);

        JsonElement list;
        if (req.TryGetProperty("mission_list", out list) && list.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement m in list.EnumerateArray())
            {
                // Each step newly claimed pays the gems the game's achievement data gives it, once
                // its goal is reached; a step short of its goal stays unclaimed.
                int id = Int(m, "id"), lv = Int(m, "compelete_lv"), value = Int(m, "value");
                int[] before;
                int step = player.Missions.TryGetValue(id, out before) ? before[0] : 0;
                for (; step < lv && step < 3; step++)
                {
                    int[] goal = AchievementStep(id, step);
                    if (goal == null || value < goal[0])
                        break;
                    player.Gem += goal[1];
                }
                player.Missions[id] = new int[] { lv > step ? step : lv, value };
            }
        }
        if (Has(req, "timestamp"))
            player.ShieldEnd = Long(req, "timestamp");

        // Gems spent since the last call (the client never adds any itself).
        if (Has(req, "gem"))
        {
            int spent = Int(req, "gem");
            if (spent > 0 && spent <= player.Gem)
            {
                player.Gem -= spent;
                CountActivity(player, "gem", spent);
            }
        }
        // What they went on: "reason x gems" joined by 'z', e.g. "3x5z7x2".
        foreach (string use in (Str(req, "geu") ?? "").Split('z', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] rn = use.Split('x');
            int reason, gems, before;
            if (rn.Length == 2 && int.TryParse(rn[0], out reason) && int.TryParse(rn[1], out gems))
            {
                player.GemUsage.TryGetValue(reason, out before);
                player.GemUsage[reason] = before + gems;
            }
        }

        List<int> bought = new List<int>();
        if (req.TryGetProperty("item_list", out list) && list.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement i in list.EnumerateArray())
            {
                int code = IntOf(i);
                player.ShopBuyTimes[code] = Now;
                bought.Add(code);
            }
        }
        SetRole(req, player);
        JsonElement tr;
        if (req.TryGetProperty("tr", out tr))
            ApplyTraining(tr, player, res);
        if (Has(req, "lim"))
            player.MatchMapNo = Int(req, "lim");
        if (Has(req, "licw"))
            player.CityWarMapNo = Int(req, "licw");
        if (Has(req, "quit"))
        {
            player.Online = false;
            player.LogoutTs = Now;
            player.CountOnline(Now, false);
        }
        res["code"] = 0;
        res["item"] = bought;
        res["gem"] = player.Gem;
    }

    [Api("api.useScore")]
    private static void ApiUseScore(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int score = Int(req, "score");
        if (score < 0 || score > player.EventScore)
        {
            res["code"] = -1;
            return;
        }
        player.EventScore -= score;
        res["code"] = 0;
        res["score"] = player.EventScore;
    }

    [Api("api.setSkill")]
    private static void ApiSetSkill(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        List<string> use = new List<string>();
        JsonElement list;
        if (req.TryGetProperty("skill_list", out list) && list.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement s in list.EnumerateArray())
            {
                string code = s.ValueKind == JsonValueKind.String ? s.GetString() : s.GetRawText();
                if (!player.SkillExp.ContainsKey(code))
                {
                    res["code"] = -1;
                    return;
                }
                use.Add(code);
            }
        }
        player.SkillUse.Clear();
        player.SkillUse.AddRange(use);
        res["code"] = 0;
    }

    [Api("api.changeShield")]
    private static void ApiChangeShield(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer target = Target(req, player);
        if (target == null)
        {
            res["code"] = -1;
            return;
        }
        target.ShieldEnd = Long(req, "timestamp");
        res["code"] = 0;
    }

    [Api("invite.setHead")]
    private static void InviteSetHead(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int id = Int(req, "id");
        if (id != DefaultHead && !player.Heads.Contains(id))
        {
            res["code"] = -1;
            return;
        }
        player.Head = id;
        res["code"] = 0;
    }

    [Api("invite.unlockHead")]
    private static void InviteUnlockHead(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int id = Int(req, "id");
        int need;
        if (!player.Heads.Contains(id) && HeadNeeds.TryGetValue(id, out need) && player.Invites < need)
        {
            res["code"] = -1;
            res["max"] = need;
            res["now"] = player.Invites;
            return;
        }
        if (!player.Heads.Contains(id))
            player.Heads.Add(id);
        res["code"] = 0;
    }

    [Api("api.updateDeviceToken")]
    private static void ApiUpdateDeviceToken(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer target = Target(req, player);
        if (target == null)
        {
            res["code"] = -1;
            return;
        }
        target.DeviceToken = Str(req, "device_id");
        res["code"] = 0;
    }

    #endregion

    #region Base layout

    [Api("api.getAllBuildData")]
    private static void ApiGetAllBuildData(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer target = Target(req, player);
        if (target == null)
        {
            res["ret"] = false;
            return;
        }
        // "m" and "cw" name the layout the player chose for matches and the city war: others fight
        // that one, while the player's own base is the home base. A number names a layout outright.
        string li = Str(req, "li");
        int index = -1;
        if (li == "m" || li == "cw")
        {
            if (target != player)
                index = li == "m" ? target.MatchMapNo : target.CityWarMapNo;
        }
        else if (li != null)
        {
            index = Int(req, "li");
        }
        List<Dictionary<string, object>> builds = new List<Dictionary<string, object>>();
        foreach (Dictionary<string, object> b in target.Buildings)
        {
            builds.Add(new Dictionary<string, object>(b));
        }
        res["ret"] = true;
        res["build_list"] = builds;
        Dictionary<string, int> layout;
        if (index >= 0 && target.Layouts.TryGetValue(index, out layout))
        {
            res["layout"] = new Dictionary<string, int>(layout);
        }
    }

    [Api("api.setBuildDatas")]
    private static void ApiSetBuildDatas(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        SetAndDelete(req, player, res);
    }

    [Api("api.setAndDeleteBuildDatas")]
    private static void ApiSetAndDeleteBuildDatas(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        SetAndDelete(req, player, res);
    }

    [Api("api.deleteBuilds")]
    private static void ApiDeleteBuilds(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        SetAndDelete(req, player, res);
    }

    static void SetAndDelete(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // With a uid the attacker writes back the state the battle left that player's base in.
        GameServerPlayer target = Target(req, player);
        if (target == null)
        {
            res["ret"] = false;
            res["code"] = -1;
            return;
        }
        DeleteBuildings(req, target);
        SetBuildings(req, target);
        res["ret"] = true;
        res["code"] = 0;
    }

    static void DeleteBuildings(JsonElement req, GameServerPlayer p)
    {
        JsonElement ids;
        if (!req.TryGetProperty("build_ids", out ids) || ids.ValueKind != JsonValueKind.Array)
            return;
        foreach (JsonElement id in ids.EnumerateArray())
        {
            int buildId = IntOf(id);
            Dictionary<string, object> b = FindBuilding(p, buildId);
            if (b != null)
                p.Buildings.Remove(b);
            string key = buildId.ToString(CultureInfo.InvariantCulture);
            foreach (Dictionary<string, int> layout in p.Layouts.Values)
            {
                layout.Remove(key);
            }
        }
    }

    static void SetBuildings(JsonElement req, GameServerPlayer p)
    {
        JsonElement list;
        if (!req.TryGetProperty("build_list", out list) || list.ValueKind != JsonValueKind.Array)
            return;
        foreach (JsonElement e in list.EnumerateArray())
        {
            if (e.ValueKind != JsonValueKind.Object || !Has(e, "build_id"))
                continue;
            int buildId = Int(e, "build_id");
            Dictionary<string, object> b = FindBuilding(p, buildId);
            if (b == null)
            {
                b = new Dictionary<string, object>();
                b["build_id"] = buildId;
                b["upgrade_end"] = 0L;
                b["collect_time"] = 0L;
                p.Buildings.Add(b);
            }
            b["object_id"] = Int(e, "object_id");
            b["pos"] = Int(e, "pos");
            b["level"] = Int(e, "level");
            if (Has(e, "upgrade_end"))
                b["upgrade_end"] = Long(e, "upgrade_end");
            if (Has(e, "collect_time"))
                b["collect_time"] = Long(e, "collect_time");
            // The laboratory's research under way.
            if (Has(e, "research_id"))
            {
                b["research_id"] = Int(e, "research_id");
                b["research_end"] = Long(e, "research_end");
                b["research_time"] = Int(e, "research_time");
            }
        }
    }

    static Dictionary<string, object> FindBuilding(GameServerPlayer p, int buildId)
    {
        foreach (Dictionary<string, object> b in p.Buildings)
        {
            if (Convert.ToInt32(b["build_id"]) == buildId)
                return b;
        }
        return null;
    }

    [Api("api.setLayout")]
    private static void ApiSetLayout(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int li = Int(req, "li");
        JsonElement layout, hpos;
        if (li < 0 || !req.TryGetProperty("layout", out layout) || layout.ValueKind != JsonValueKind.Object)
        {
            res["code"] = -1;
            return;
        }
        Dictionary<string, int> builds = new Dictionary<string, int>();
        foreach (JsonProperty e in layout.EnumerateObject())
        {
            int buildId, pos = IntOf(e.Value);
            if (!int.TryParse(e.Name, out buildId) || FindBuilding(player, buildId) == null)
            {
                res["code"] = -12;
                return;
            }
            if (pos < -1 || pos >= BuildingCells)
            {
                res["code"] = -1;
                return;
            }
            builds[buildId.ToString(CultureInfo.InvariantCulture)] = pos;
        }
        Dictionary<string, int> heroes = new Dictionary<string, int>();
        if (req.TryGetProperty("hpos", out hpos) && hpos.ValueKind == JsonValueKind.Object)
        {
            foreach (JsonProperty e in hpos.EnumerateObject())
            {
                int heroId, pos = IntOf(e.Value);
                if (!int.TryParse(e.Name, out heroId) || FindHero(player, heroId) == null)
                {
                    res["code"] = -11;
                    return;
                }
                if (pos < -1 || pos >= AvatarCells)
                {
                    res["code"] = -10;
                    return;
                }
                heroes[heroId.ToString(CultureInfo.InvariantCulture)] = pos;
            }
        }
        player.Layouts[li] = builds;
        player.HeroLayouts[li] = heroes;
        res["code"] = 0;
    }

    [Api("api.getLayout")]
    private static void ApiGetLayout(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int li = Int(req, "li");
        if (li < 0)
            res["code"] = -1;
        else
            res["code"] = player.Layouts.ContainsKey(li) ? 0 : -2;
    }

    #endregion

    #region Home-base load chain

    [Api("api.getFastBattleLog")]
    private static void ApiGetFastBattleLog(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // The attacks since the player last signed off.
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        foreach (Dictionary<string, object> log in player.Defences)
        {
            long time = Convert.ToInt64(Field(log, "battle_time"));
            if (time <= player.FastLogSince)
                continue;
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["nickname"] = Field(log, "nickname");
            e["exp"] = Field(log, "exp");
            e["achieve_point"] = Field(log, "achieve_point");
            e["timestamp"] = time;
            data.Add(e);
        }
        res["ret"] = true;
        res["data"] = data;
    }

    [Api("api.getBattleIds")]
    private static void ApiGetBattleIds(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        List<Dictionary<string, object>> ids = new List<Dictionary<string, object>>();
        foreach (Dictionary<string, object> log in player.Defences)
        {
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["id"] = Convert.ToString(Field(log, "battle_id"), CultureInfo.InvariantCulture);
            ids.Add(e);
        }
        res["ret"] = true;
        res["ids"] = ids;
    }

    [Api("api.getBattleResult")]
    private static void ApiGetBattleResult(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // {"<battle_id>": the log without its id}, as EFGlobal.ToLocalBattleResultFormat takes it.
        Dictionary<string, object> data = new Dictionary<string, object>();
        JsonElement ids;
        if (req.TryGetProperty("battle_ids", out ids) && ids.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement id in ids.EnumerateArray())
            {
                string battleId = id.ValueKind == JsonValueKind.String ? id.GetString() : id.GetRawText();
                foreach (Dictionary<string, object> log in player.Defences)
                {
                    if (Convert.ToString(Field(log, "battle_id"), CultureInfo.InvariantCulture) == battleId)
                    {
                        Dictionary<string, object> e = new Dictionary<string, object>(log);
                        e.Remove("battle_id");
                        data[battleId] = e;
                    }
                }
            }
        }
        res["ret"] = true;
        res["data"] = data;
    }

    [Api("message.getUserMessages")]
    private static void MessageGetUserMessages(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        foreach (Dictionary<string, object> mail in player.Messages)
        {
            if (!IsRead(mail))
                data.Add(mail);
        }
        res["ret"] = true;
        res["data"] = data;
    }

    static bool IsRead(Dictionary<string, object> mail)
    {
        object read;
        return mail.TryGetValue("read", out read) && read is bool && (bool)read;
    }

    [Api("message.readMessages")]
    private static void MessageReadMessages(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // A mail is read once: its gems, red points and items go to the player then.
        List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
        bool found = false;
        JsonElement ids;
        if (req.TryGetProperty("ids", out ids) && ids.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement id in ids.EnumerateArray())
            {
                string guid = id.ValueKind == JsonValueKind.String ? id.GetString() : id.GetRawText();
                foreach (Dictionary<string, object> mail in player.Messages)
                {
                    if (Convert.ToString(Field(mail, "msg_guid")) != guid || IsRead(mail))
                        continue;
                    found = true;
                    mail["read"] = true;
                    CollectMail(player, mail, items);
                }
            }
        }
        res["return"] = found ? 1 : 0;
        res["gem"] = player.Gem;
        res["event_score"] = player.EventScore;
        res["items"] = items;
    }

    static void CollectMail(GameServerPlayer player, Dictionary<string, object> mail, List<Dictionary<string, object>> items)
    {
        object v;
        if (mail.TryGetValue("gem", out v))
            player.Gem += Convert.ToInt32(v);
        if (mail.TryGetValue("attach", out v) && v is System.Collections.IEnumerable)
        {
            foreach (object a in (System.Collections.IEnumerable)v)
            {
                Dictionary<string, object> attach = a as Dictionary<string, object>;
                if (attach == null)
                    continue;
                int num = Convert.ToInt32(attach["num"]);
                switch (Convert.ToInt32(attach["id"]))
                {
                    case 5003:
                        player.Gem += num;
                        break;
                    case 5004:
                        player.EventScore += num;
                        break;
                }
            }
        }
        if (mail.TryGetValue("items", out v) && v is System.Collections.IEnumerable)
        {
            foreach (object i in (System.Collections.IEnumerable)v)
            {
                Dictionary<string, object> item = i as Dictionary<string, object>;
                if (item == null)
                    continue;
                // An item the player holds already joins her (first) stack of the same code and level
                // that no hero wears; the reply names that stack, as the bag adds by guid.
                Dictionary<string, object> held = null;
                foreach (Dictionary<string, object> h in player.Items)
                {
                    if (held == null && Convert.ToString(h["item_code"]) == Convert.ToString(item["item_code"])
                        && Convert.ToString(Field(h, "level")) == Convert.ToString(Field(item, "level")) && !Worn(player, h))
                        held = h;
                }
                if (held == null)
                    player.Items.Add(new Dictionary<string, object>(item));
                else
                {
                    held["stack"] = Convert.ToInt32(held["stack"]) + Convert.ToInt32(item["stack"]);
                    item = new Dictionary<string, object>(item);
                    item["item_guid"] = held["item_guid"];
                }
                items.Add(item);
            }
        }
    }

    static bool Worn(GameServerPlayer player, Dictionary<string, object> item)
    {
        foreach (Dictionary<string, object> hero in player.Heroes)
        {
            System.Collections.IEnumerable worn = Field(hero, "equipment_list") as System.Collections.IEnumerable;
            if (worn == null)
                continue;
            foreach (object e in worn)
            {
                Dictionary<string, object> equipment = e as Dictionary<string, object>;
                if (equipment != null && Convert.ToString(Field(equipment, "item_guid")) == Convert.ToString(item["item_guid"]))
                    return true;
            }
        }
        return false;
    }

    [Api("shop.getItems")]
    private static void ShopGetItems(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
        foreach (KeyValuePair<int, long> kv in player.ShopBuyTimes)
        {
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["shop_code"] = kv.Key;
            e["last_buy_time"] = kv.Value;
            items.Add(e);
        }
        res["ret"] = true;
        res["items"] = items;
    }

    [Api("mission.getAchievements")]
    private static void MissionGetAchievements(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        foreach (KeyValuePair<int, int[]> kv in player.Missions)
        {
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["id"] = kv.Key;
            e["compelete_lv"] = kv.Value[0];
            e["value"] = kv.Value[1];
            data.Add(e);
        }
        res["ret"] = true;
        res["data"] = data;
        res["sales"] = Sales;
    }

    [Api("event.getNextAwardTime")]
    private static void EventGetNextAwardTime(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        res["player"] = PlayerAwardTime;
        res["union"] = UnionAwardTime;
        res["hero"] = HeroAwardTime;
        if (LeagueAwardTime > 0)
            res["league"] = LeagueAwardTime;
    }

    #endregion

    /// <summary>The player a request names by "uid" (the caller when it names none); null for an unknown uid.</summary>
    static GameServerPlayer Target(JsonElement req, GameServerPlayer player)
    {
        string uid = Str(req, "uid");
        if (string.IsNullOrEmpty(uid) || uid == player.Uid)
            return player;
        GameServerPlayer other;
        return Players.TryGetValue(uid, out other) ? other : null;
    }

    static object Field(Dictionary<string, object> d, string key)
    {
        object v;
        return d.TryGetValue(key, out v) ? v : null;
    }

    static bool Has(JsonElement req, string name)
    {
        JsonElement v;
        return req.ValueKind == JsonValueKind.Object && req.TryGetProperty(name, out v) && v.ValueKind != JsonValueKind.Null;
    }

    /// <summary>A number sent as a number or as text; 0 for anything else.</summary>
    static int IntOf(JsonElement e)
    {
        double d;
        if (e.ValueKind == JsonValueKind.Number)
            return (int)e.GetDouble();
        if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            return (int)d;
        return 0;
    }

    static long Long(JsonElement req, string name)
    {
        return (long)Double(req, name);
    }

    static double Double(JsonElement req, string name)
    {
        string s = Str(req, name);
        double d;
        if (s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return d;
        }
        return 0;
    }

    /// <summary>A JSON value as plain objects: Dictionary, List, long or double, string, bool, null.</summary>
    static object Plain(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    d[p.Name] = Plain(p.Value);
                }
                return d;
            case JsonValueKind.Array:
                List<object> l = new List<object>();
                foreach (JsonElement i in e.EnumerateArray())
                {
                    l.Add(Plain(i));
                }
                return l;
            case JsonValueKind.Number:
                long n;
                return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
