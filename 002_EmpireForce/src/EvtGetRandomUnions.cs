/*
 * Requests a number of random unions and, when "ret" is true, replaces the joinable guild list
 * with the returned unions and caches each one in EmpireDataCache.
 */
using System;
using System.Collections;

public class EvtGetRandomUnions : WWWMessage
{
    private string api_name = "union.getRandomUnions";

    public EvtGetRandomUnions() { }

    public void setData( int limit)
    {
        //add api_name
        AddData("api_name", api_name);
        AddData("number", limit);
    }

    public bool getData()
    {
        if ((bool)RecvData["ret"])
        {
            ArrayList guilds = RecvData["unions"] as ArrayList;

            // Reached only on success, so a false "ret" leaves the previous list untouched.
            XCPlayerManager.instance.guildJoin.Clear();
            for (int i = 0; i < guilds.Count; i ++)
            {
                Hashtable data = guilds[i] as Hashtable;
                GuildJoinData guildData = new GuildJoinData();
                guildData.GuildID = (string)data["union_id"];
                guildData.GuildName = (string)data["name"];
                guildData.ReputationPoint = Convert.ToInt32(data["repute"]);
                guildData.MemberCount = Convert.ToInt32(data["cur_num"]);
                guildData.MaxCount = Convert.ToInt32(data["max_num"]);
                guildData.BannerId = Convert.ToInt32(data["flag"]);
                guildData.Level = Convert.ToInt32(data["level"]);
                // The union's "restriction" value is stored unchanged as RequirementId.
                guildData.RequirementId = Convert.ToInt32(data["restriction"]);
                XCPlayerManager.instance.guildJoin.Add(guildData);
                // The same GuildJoinData instance is passed both to the list and to the cache.
                EmpireDataCache.CacheData(guildData);
            }
            return true;
        }
        return false;
    }
}
