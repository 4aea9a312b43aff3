// Stand-in for the game server's unions: create, search, join, members, kick, quit, the union's
// settings, role exchange and troops sent between members. Every answer comes from Players and Unions.
using System;
using System.Collections.Generic;
using System.Text.Json;

public static partial class GameServer
{
    public const int RoleMember = 0;
    public const int RoleElder = 1;
    public const int RolePraetor = 2;
    public const int RoleCaesar = 3;

    public static readonly Dictionary<string, GameServerUnion> Unions = new Dictionary<string, GameServerUnion>();
    /// <summary>Gems a new union costs.</summary>
    public static int UnionCreateGem = 10;
    /// <summary>Seconds after leaving a union before joining or creating one (the client's m_JoinEmpireInterval).</summary>
    public static int UnionJoinInterval = 28800;
    public static int UnionMaxMembers = 50;

    private static int sNextUnionId = 1;
    private static readonly Random sUnionRandom = new Random(7);

    /// <summary>
    /// The "union" value of getRoleVar: the player's union record, or "-1" when in none.
    /// </summary>
    public static object UnionRoleVar(GameServerPlayer player)
    {
        GameServerUnion union;
        if (player.UnionId == "-1" || !Unions.TryGetValue(player.UnionId, out union))
        {
            return "-1";
        }
        Dictionary<string, object> u = new Dictionary<string, object>();
        u["union_id"] = union.Id;
        u["name"] = union.Name;
        u["slogan"] = union.Slogan;
        u["role_grade"] = player.UnionRole;
        u["flag"] = union.Flag;
        u["restriction"] = union.Restriction;
        u["level"] = union.Level;
        u["join_ts"] = player.UnionJoinTs;
        return u;
    }

    public static List<GameServerPlayer> UnionMembers(string unionId)
    {
        List<GameServerPlayer> members = new List<GameServerPlayer>();
        foreach (GameServerPlayer p in Players.Values)
        {
            if (p.UnionId == unionId)
            {
                members.Add(p);
            }
        }
        return members;
    }

    /// <summary>A union's reputation: its members' achievement points.</summary>
    public static int UnionRepute(string unionId)
    {
        int sum = 0;
        foreach (GameServerPlayer p in UnionMembers(unionId))
        {
            sum += p.AchievePoint;
        }
        return sum;
    }

    /// <summary>A union's activity: the troops its members sent each other.</summary>
    public static int UnionActivity(string unionId)
    {
        int sum = 0;
        foreach (GameServerPlayer p in UnionMembers(unionId))
        {
            sum += p.SentSoldiers;
        }
        return sum;
    }

    public static string UnionNameOf(GameServerPlayer p)
    {
        GameServerUnion union;
        return Unions.TryGetValue(p.UnionId, out union) ? union.Name : "";
    }

    public static int UnionFlagOf(GameServerPlayer p)
    {
        GameServerUnion union;
        return Unions.TryGetValue(p.UnionId, out union) ? union.Flag : -1;
    }

    private static bool InJoinWait(GameServerPlayer player)
    {
        return player.UnionLeftTs != 0 && Now - player.UnionLeftTs < UnionJoinInterval;
    }

    private static void JoinUnion(GameServerPlayer player, GameServerUnion union, int role)
    {
        player.UnionId = union.Id;
        player.UnionRole = role;
        player.UnionJoinTs = Now;
    }

    /// <summary>Out of the union; a leader leaving hands the union to the highest member left, the last one closes it.</summary>
    private static void LeaveUnion(GameServerPlayer player)
    {
        string unionId = player.UnionId;
        bool wasLeader = player.UnionRole == RoleCaesar;
        player.UnionId = "-1";
        player.UnionRole = RoleMember;
        player.UnionLeftTs = Now;
        List<GameServerPlayer> left = UnionMembers(unionId);
        if (left.Count == 0)
        {
            Unions.Remove(unionId);
            return;
        }
        if (wasLeader)
        {
            GameServerPlayer heir = left[0];
            foreach (GameServerPlayer p in left)
            {
                if (p.UnionRole > heir.UnionRole || (p.UnionRole == heir.UnionRole && p.UnionJoinTs < heir.UnionJoinTs))
                {
                    heir = p;
                }
            }
            heir.UnionRole = RoleCaesar;
        }
    }

    private static Dictionary<string, object> UnionRow(GameServerUnion union)
    {
        Dictionary<string, object> row = new Dictionary<string, object>();
        row["union_id"] = union.Id;
        row["name"] = union.Name;
        row["repute"] = UnionRepute(union.Id);
        row["cur_num"] = UnionMembers(union.Id).Count;
        row["max_num"] = union.MaxNum;
        row["flag"] = union.Flag;
        row["level"] = union.Level;
        row["restriction"] = union.Restriction;
        return row;
    }

    [Api("union.createUnion")]
    private static void UnionCreateUnion(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        string name = (Str(req, "name") ?? "").Trim();
        int code = 0;
        if (player.Gem < UnionCreateGem)
        {
            code = -1;
        }
        else if (InJoinWait(player))
        {
            code = -2;
        }
        else if (name.Length == 0 || player.UnionId != "-1" || FindUnionByName(name) != null)
        {
            code = -3;
        }
        res["ret"] = code == 0;
        res["code"] = code;
        if (code == 0)
        {
            GameServerUnion union = new GameServerUnion();
            union.Id = (sNextUnionId++).ToString();
            union.Name = name;
            union.Slogan = Str(req, "slogan") ?? "";
            union.Flag = Int(req, "flag");
            union.Restriction = Int(req, "restriction");
            union.CreateTs = Now;
            Unions[union.Id] = union;
            player.Gem -= UnionCreateGem;
            JoinUnion(player, union, RoleCaesar);
            res["union_id"] = union.Id;
        }
        res["gem"] = player.Gem;
    }

    private static GameServerUnion FindUnionByName(string name)
    {
        foreach (GameServerUnion u in Unions.Values)
        {
            if (string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return u;
            }
        }
        return null;
    }

    [Api("union.unionOp")]
    private static void UnionOp(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerUnion union;
        GameServerPlayer target;
        switch (Str(req, "cmd"))
        {
        case "add":
            bool canJoin = Unions.TryGetValue(Str(req, "union_id") ?? "", out union) && player.UnionId == "-1" && !InJoinWait(player)
                && UnionMembers(union.Id).Count < union.MaxNum && player.AchievePoint >= union.Restriction;
            if (canJoin)
            {
                JoinUnion(player, union, RoleMember);
            }
            res["ret"] = canJoin;
            break;
        case "kick":
            // Only an elder or above kicks, and only members below its own role.
            bool canKick = player.UnionId != "-1" && player.UnionRole >= RoleElder && Players.TryGetValue(Str(req, "kick_uid") ?? "", out target)
                && target.UnionId == player.UnionId && target.UnionRole < player.UnionRole;
            if (canKick)
            {
                LeaveUnion(Players[Str(req, "kick_uid")]);
            }
            res["ret"] = canKick;
            break;
        case "quit":
            bool inUnion = player.UnionId != "-1";
            if (inUnion)
            {
                LeaveUnion(player);
            }
            res["ret"] = inUnion;
            break;
        case "getMembers":
            if (!Unions.TryGetValue(Str(req, "union_id") ?? "", out union))
            {
                res["ret"] = false;
                break;
            }
            List<Dictionary<string, object>> members = new List<Dictionary<string, object>>();
            List<GameServerPlayer> list = UnionMembers(union.Id);
            list.Sort(delegate(GameServerPlayer a, GameServerPlayer b) { return b.AchievePoint.CompareTo(a.AchievePoint); });
            foreach (GameServerPlayer p in list)
            {
                Dictionary<string, object> m = new Dictionary<string, object>();
                m["status"] = p.Online ? 1 : 0;
                m["nickname"] = p.Nickname;
                m["exp"] = p.Exp;
                m["uid"] = p.Uid;
                m["achieve_point"] = p.AchievePoint;
                m["role_grade"] = p.UnionRole;
                m["send_solider_num"] = p.SentSoldiers;
                m["receive_solider_num"] = p.ReceivedSoldiers;
                // The member's empire-task points, and his medals: what his war fights added to his faction's score.
                m["star"] = p.Star;
                m["head"] = p.Head;
                m["power_score"] = p.CwAttackCount * CwAttackScore;
                members.Add(m);
            }
            res["ret"] = true;
            res["repute"] = UnionRepute(union.Id);
            res["max_num"] = union.MaxNum;
            res["slogan"] = union.Slogan;
            res["restriction"] = union.Restriction;
            res["level"] = union.Level;
            res["star"] = 0;
            res["power_id"] = union.PowerId;
            res["power_score"] = union.PowerScore;
            res["members"] = members;
            break;
        default:
            res["ret"] = false;
            break;
        }
    }

    private static List<Dictionary<string, object>> UnionRows(List<GameServerUnion> unions, int number)
    {
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        for (int i = 0; i < unions.Count && rows.Count < number; i++)
        {
            rows.Add(UnionRow(unions[i]));
        }
        return rows;
    }

    [Api("union.getRandomUnions")]
    private static void UnionGetRandomUnions(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Unions with room, in random order.
        List<GameServerUnion> open = new List<GameServerUnion>();
        foreach (GameServerUnion u in Unions.Values)
        {
            if (u.Id != player.UnionId && UnionMembers(u.Id).Count < u.MaxNum)
            {
                open.Insert(sUnionRandom.Next(open.Count + 1), u);
            }
        }
        res["ret"] = true;
        res["unions"] = UnionRows(open, Int(req, "number"));
    }

    [Api("union.getUnionsWithName")]
    private static void UnionGetUnionsWithName(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        string name = (Str(req, "name") ?? "").Trim();
        List<GameServerUnion> found = new List<GameServerUnion>();
        foreach (GameServerUnion u in Unions.Values)
        {
            if (name.Length > 0 && u.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                found.Add(u);
            }
        }
        List<Dictionary<string, object>> rows = UnionRows(found, Int(req, "number"));
        res["ret"] = rows.Count > 0;
        res["unions"] = rows;
    }

    [Api("union.getRandomPlayers")]
    private static void UnionGetRandomPlayers(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Players in no union, to invite.
        List<GameServerPlayer> free = new List<GameServerPlayer>();
        foreach (GameServerPlayer p in Players.Values)
        {
            if (p != player && p.UnionId == "-1")
            {
                free.Insert(sUnionRandom.Next(free.Count + 1), p);
            }
        }
        List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
        for (int i = 0; i < free.Count && infos.Count < Int(req, "number"); i++)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info["uid"] = free[i].Uid;
            info["nickname"] = free[i].Nickname;
            info["exp"] = free[i].Exp;
            info["achieve_point"] = free[i].AchievePoint;
            infos.Add(info);
        }
        res["ret"] = true;
        res["user_infos"] = infos;
    }

    [Api("union.updateUnionData")]
    private static void UnionUpdateUnionData(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerUnion union;
        if (!Unions.TryGetValue(player.UnionId, out union) || player.UnionRole < RolePraetor)
        {
            res["code"] = -1;
            return;
        }
        union.Slogan = Str(req, "slogan") ?? union.Slogan;
        union.Restriction = Int(req, "restriction");
        union.Flag = Int(req, "flag");
        res["code"] = 0;
    }

    [Api("union.exchangeRole")]
    private static void UnionExchangeRole(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Impeachment: a member takes the role of a higher member who is away, who gets the member's.
        GameServerPlayer target;
        if (player.UnionId == "-1" || !Players.TryGetValue(Str(req, "change_uid") ?? "", out target) || target.UnionId != player.UnionId
            || target.UnionRole <= player.UnionRole || target.Online)
        {
            res["code"] = -1;
            return;
        }
        int grade = target.UnionRole;
        target.UnionRole = player.UnionRole;
        player.UnionRole = grade;
        res["code"] = 0;
        res["grade"] = grade;
    }

    [Api("union.sendSoldier")]
    private static void UnionSendSoldier(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // soldier_data: [[avatar_id, level, num, housing room], ...]; the receiver's castle must hold them all.
        GameServerPlayer receiver;
        JsonElement data;
        int code = 0;
        if (!Players.TryGetValue(Str(req, "receive_id") ?? "", out receiver) || receiver == player || player.UnionId == "-1" || receiver.UnionId != player.UnionId)
        {
            code = -1;
        }
        else if (!req.TryGetProperty("soldier_data", out data) || data.ValueKind != JsonValueKind.Array)
        {
            code = -3;
        }
        else
        {
            int num = 0, space = 0;
            bool inStock = true;
            foreach (JsonElement row in data.EnumerateArray())
            {
                num += row[2].GetInt32();
                space += row[3].GetInt32();
                inStock = inStock && player.Army.Stored(row[0].GetInt32() - kFirstSoldierId) >= row[2].GetInt32();
            }
            if (num <= 0 || receiver.SoldierVolCur + space > receiver.SoldierVolTotal || !inStock)
            {
                code = -2;
            }
            else
            {
                // The troops leave the sender's stock for the receiver's castle.
                foreach (JsonElement row in data.EnumerateArray())
                {
                    int serverId = row[0].GetInt32() - kFirstSoldierId;
                    player.Army.Storage[serverId] = player.Army.Stored(serverId) - row[2].GetInt32();
                    if (player.Army.Storage[serverId] == 0)
                    {
                        player.Army.Storage.Remove(serverId);
                    }
                    receiver.CastleTroops.Add(new object[] { player.Uid, Str(req, "message_id"), row[0].GetInt32(), row[1].GetInt32(), row[2].GetInt32(), row[3].GetInt32() / row[2].GetInt32() });
                }
                receiver.ReceivedSoldiers += num;
                player.SentSoldiers += num;
            }
        }
        res["code"] = code;
        res["ret"] = code == 0;
    }

    [Api("union.updateMemberResponsibility")]
    private static void UnionUpdateMemberResponsibility(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        GameServerPlayer member;
        // Only a higher member sets a role, and only below its own.
        int role = Int(req, "rsp_val");
        if (Players.TryGetValue(Str(req, "member_uid") ?? "", out member) && player.UnionId != "-1" && member.UnionId == player.UnionId
            && member.UnionRole < player.UnionRole && role < player.UnionRole && role >= RoleMember)
        {
            member.UnionRole = role;
            res["code"] = 0;
        }
        else
        {
            res["code"] = -1;
        }
    }

    [Api("union.updateSoldierVol")]
    private static void UnionUpdateSoldierVol(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        player.SoldierVolTotal = Int(req, "total_vol");
        res["code"] = 0;
    }

    [Api("message.sendUnionMessage")]
    private static void MessageSendUnionMessage(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // An invitation into the sender's union, kept in the receiver's mail.
        GameServerPlayer receiver;
        int error = 0;
        if (player.UnionId == "-1")
        {
            error = 1;
        }
        else if (!Players.TryGetValue(Str(req, "receive_id") ?? "", out receiver))
        {
            error = 2;
        }
        else if (receiver.UnionId != "-1")
        {
            error = 3;
        }
        else
        {
            Dictionary<string, object> mail = new Dictionary<string, object>();
            mail["msg_type"] = 4;
            mail["msg_guid"] = Guid.NewGuid().ToString("N");
            mail["sent_ts"] = Now;
            mail["send_id"] = player.Uid;
            mail["send_name"] = player.Nickname;
            mail["union_id"] = player.UnionId;
            mail["name"] = UnionNameOf(player);
            mail["flag"] = UnionFlagOf(player);
            mail["exp"] = player.Exp;
            receiver.Messages.Add(mail);
        }
        res["ret"] = error == 0;
        res["code_error"] = error;
    }
}
