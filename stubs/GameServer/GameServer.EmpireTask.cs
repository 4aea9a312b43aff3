// Stand-in for the game server's empire tasks: the points a player has earned ("pep", the same
// value getRoleVar sends as "star") and the task progress the device reports.
using System.Collections.Generic;
using System.Text.Json;

public static partial class GameServer
{
    [Api("union.getTasks")]
    private static void UnionGetTasks(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        res["code"] = 0;
        res["pep"] = player.Star;
    }

    [Api("union.updateTasks")]
    private static void UnionUpdateTasks(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        player.TaskReadMails += Int(req, "read_mail");
        res["code"] = 0;
        res["pep"] = player.Star;
    }
}
