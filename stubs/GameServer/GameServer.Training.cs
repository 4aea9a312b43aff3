// Stand-in for the game server's training APIs: the training changes api.cmdsCall carries in "tr",
// the "tr" of getRoleVar $p, and the bought training boost (api.speedUp).
using System;
using System.Collections.Generic;
using System.Text.Json;

public static partial class GameServer
{
    /// <summary>Gems a boost costs, by EvtSpeedup.SpeedUpType (troops, spells, both).</summary>
    public static readonly int[] SpeedUpGems = { 20, 10, 25 };
    /// <summary>How long a boost lasts.</summary>
    public const long kSpeedUpSeconds = 2 * 3600;
    /// <summary>Code of the "e" answer to a training change that the stored state does not allow.</summary>
    public const int kTrainingError = 3101;

    /// <summary>The client's id of the first soldier (server id 0).</summary>
    const int kFirstSoldierId = 202;
    const int kBarracksId = 6;
    const int kTempleId = 8;

    [Api("api.speedUp")]
    private static void ApiSpeedUp(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int type = Int(req, "type");
        if (type < 0 || type >= SpeedUpGems.Length || player.Gem < SpeedUpGems[type])
        {
            res["code"] = 1;
            return;
        }
        player.Gem -= SpeedUpGems[type];
        if (type != 1)
        {
            player.Army.SpeedUpEnd = Math.Max(Now, player.Army.SpeedUpEnd) + kSpeedUpSeconds;
        }
        if (type != 0)
        {
            player.Magic.SpeedUpEnd = Math.Max(Now, player.Magic.SpeedUpEnd) + kSpeedUpSeconds;
        }
        res["code"] = 0;
        res["gem"] = player.Gem;
        res["army_end"] = player.Army.SpeedUpEnd;
        res["magic_end"] = player.Magic.SpeedUpEnd;
    }

    /// <summary>
    /// Applies the "tr" of api.cmdsCall: plain numbers (8 level change, 9/10 finish the troop/spell
    /// queue) and arrays [type, serverId, count, ...] (types 12 to 15, the cancels, carry the
    /// slot's position before each id). A change the stored state does not allow stops the rest
    /// and answers tr.e.
    /// </summary>
    public static void ApplyTraining(JsonElement tr, GameServerPlayer player, Dictionary<string, object> res)
    {
        if (tr.ValueKind != JsonValueKind.Array)
        {
            return;
        }
        foreach (JsonElement cmd in tr.EnumerateArray())
        {
            bool ok;
            if (cmd.ValueKind == JsonValueKind.Number)
            {
                ok = ApplyFlag(cmd.GetInt32(), player);
            }
            else if (cmd.ValueKind == JsonValueKind.Array && cmd.GetArrayLength() > 0)
            {
                ok = ApplyChange(cmd, player);
            }
            else
            {
                ok = false;
            }
            if (!ok)
            {
                Dictionary<string, object> e = new Dictionary<string, object>();
                e["e"] = kTrainingError;
                res["tr"] = e;
                return;
            }
        }
    }

    static bool ApplyFlag(int type, GameServerPlayer player)
    {
        switch (type)
        {
        case 8:
        case 11:
            return true;
        case 9:
            FinishQueue(player.Army);
            return true;
        case 10:
            FinishQueue(player.Magic);
            return true;
        default:
            return false;
        }
    }

    static void FinishQueue(GameServerTrainingLine line)
    {
        foreach (int[] slot in line.Queue)
        {
            line.Storage[slot[0]] = line.Stored(slot[0]) + slot[1];
        }
        line.Queue.Clear();
        line.StartTime = Now;
    }

    static bool ApplyChange(JsonElement cmd, GameServerPlayer player)
    {
        List<int> v = new List<int>();
        foreach (JsonElement e in cmd.EnumerateArray())
        {
            if (e.ValueKind != JsonValueKind.Number)
            {
                return false;
            }
            v.Add((int)e.GetDouble());
        }
        int type = v[0];
        int step = type >= 12 && type <= 15 ? 3 : 2;
        GameServerTrainingLine line = (type == 0 || type == 1 || type == 4 || type == 6 || type == 14 || type == 15) ? player.Army : player.Magic;
        if ((v.Count - 1) % step != 0)
        {
            return false;
        }
        for (int i = 1; i < v.Count; i += step)
        {
            int id = v[i + step - 2];
            int num = v[i + step - 1];
            if (num <= 0 || (line == player.Army) != (id < 0x80))
            {
                return false;
            }
            switch (type)
            {
            case 0:
            case 1:
            case 2:
            case 3:
                if (line.Queue.Count == 0)
                {
                    line.StartTime = Now;
                }
                int[] last = line.Queue.Count > 0 ? line.Queue[line.Queue.Count - 1] : null;
                if (last != null && last[0] == id)
                {
                    last[1] += num;
                }
                else
                {
                    line.Queue.Add(new int[] { id, num });
                }
                break;
            case 4:
            case 5:
                // Trained units leave the queue from its front.
                if (!TakeFromQueue(line, id, num, true))
                {
                    return false;
                }
                line.Storage[id] = line.Stored(id) + num;
                line.StartTime = Now;
                break;
            case 6:
            case 7:
                // The castle's troops stand in the client's stock too: used ones beyond the stock are theirs.
                int fromCastle = Math.Max(0, num - line.Stored(id));
                if (fromCastle > CastleTroopCount(player, id))
                {
                    return false;
                }
                TakeCastleTroops(player, id, fromCastle);
                line.Storage[id] = line.Stored(id) - num + fromCastle;
                if (line.Storage[id] == 0)
                {
                    line.Storage.Remove(id);
                }
                break;
            case 12:
            case 13:
            case 14:
            case 15:
                // Cancelled units leave the queue from its back (the slot's position is the
                // client's own list's, which holds empty slots until they are sent).
                if (!TakeFromQueue(line, id, num, false))
                {
                    return false;
                }
                break;
            default:
                return false;
            }
        }
        return true;
    }

    static bool TakeFromQueue(GameServerTrainingLine line, int id, int num, bool fromFront)
    {
        if (line.Queued(id) < num)
        {
            return false;
        }
        for (int k = 0; k < line.Queue.Count && num > 0; k++)
        {
            int i = fromFront ? k : line.Queue.Count - 1 - k;
            int[] slot = line.Queue[i];
            if (slot[0] != id)
            {
                continue;
            }
            int take = Math.Min(slot[1], num);
            slot[1] -= take;
            num -= take;
        }
        line.Queue.RemoveAll(s => s[1] <= 0);
        return true;
    }

    static int CastleTroopCount(GameServerPlayer player, int serverId)
    {
        int n = 0;
        foreach (object[] troop in player.CastleTroops)
        {
            if ((int)troop[2] - kFirstSoldierId == serverId)
            {
                n += (int)troop[4];
            }
        }
        return n;
    }

    static void TakeCastleTroops(GameServerPlayer player, int serverId, int num)
    {
        for (int i = 0; i < player.CastleTroops.Count && num > 0; i++)
        {
            object[] troop = player.CastleTroops[i];
            if ((int)troop[2] - kFirstSoldierId != serverId)
            {
                continue;
            }
            int take = Math.Min((int)troop[4], num);
            troop[4] = (int)troop[4] - take;
            num -= take;
        }
        player.CastleTroops.RemoveAll(t => (int)t[4] <= 0);
    }

    /// <summary>
    /// The "tr" of getRoleVar $p: queue (a/b), the levels of the barracks and temples (ar/br),
    /// when the head of the queue started (at/bt), what is stored (as/bs), when a bought boost ends
    /// (ae/be) and the troops members sent into the castle (c), as flat id/count pairs.
    /// </summary>
    public static Dictionary<string, object> TrainingRoleVar(GameServerPlayer player)
    {
        Dictionary<string, object> tr = new Dictionary<string, object>();
        LineRoleVar(player.Army, tr, "a");
        LineRoleVar(player.Magic, tr, "b");
        SortedDictionary<int, int> castle = new SortedDictionary<int, int>();
        foreach (object[] troop in player.CastleTroops)
        {
            int id = (int)troop[2] - kFirstSoldierId;
            castle[id] = (castle.ContainsKey(id) ? castle[id] : 0) + (int)troop[4];
        }
        List<int> pairs = new List<int>();
        foreach (KeyValuePair<int, int> kv in castle)
        {
            pairs.Add(kv.Key);
            pairs.Add(kv.Value);
        }
        tr["c"] = pairs;
        tr["ar"] = BuildingLevels(player, kBarracksId);
        tr["br"] = BuildingLevels(player, kTempleId);
        return tr;
    }

    static void LineRoleVar(GameServerTrainingLine line, Dictionary<string, object> tr, string key)
    {
        List<int> queue = new List<int>();
        foreach (int[] slot in line.Queue)
        {
            queue.Add(slot[0]);
            queue.Add(slot[1]);
        }
        List<int> storage = new List<int>();
        foreach (KeyValuePair<int, int> kv in line.Storage)
        {
            storage.Add(kv.Key);
            storage.Add(kv.Value);
        }
        tr[key] = queue;
        tr[key + "t"] = line.StartTime;
        tr[key + "s"] = storage;
        tr[key + "e"] = line.SpeedUpEnd;
    }

    static List<int> BuildingLevels(GameServerPlayer player, int objectId)
    {
        List<int> levels = new List<int>();
        foreach (Dictionary<string, object> b in player.Buildings)
        {
            if (ToInt(b["object_id"]) == objectId)
            {
                levels.Add(ToInt(b["level"]));
            }
        }
        return levels;
    }

    static int ToInt(object o)
    {
        return o is JsonElement ? (int)((JsonElement)o).GetDouble() : Convert.ToInt32(o);
    }
}
