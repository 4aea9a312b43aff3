/*
 * Requests the union leaderboard and, when the reply's "ret" is true, replaces the guild ranking
 * list with one entry per union and caches each entry in EmpireDataCache. A null reply or a false
 * "ret" returns false and leaves the list as it was.
 */
using System;
using System.Collections;

public class EvtGetTopUnions : WWWMessage
{
    private string api_name = "leaderboard.getList";

    public EvtGetTopUnions() { }

    public void setData(int start, int num)
    {
        //add api_name
        AddData("api_name", api_name);
        AddData("start", 0);
        AddData("end", num);
        AddData("type", 2);
    }

    public bool getData()
    {
        Hashtable ht = RecvData;
        if (ht != null)
        {
            if ((bool)ht["ret"])
            {
                ArrayList guilds = ht["unions"] as ArrayList;

                XCPlayerManager.instance.guildRank.Clear();
                for (int i = 0; i < guilds.Count; i++)
                {
                    Hashtable data = guilds[i] as Hashtable;
                    GuildRankData guildData = new GuildRankData();
                    guildData.GuildID = (string)data["union_id"];
                    guildData.Rank = Convert.ToInt32(data["rank"]);
                    int oldRank = Convert.ToInt32(data["s_rank"]);
                    // A previous rank of -1 is kept as is; any other value is shifted up by one,
                    // e.g. 0 becomes 1 and 4 becomes 5.
                    if (oldRank == -1)
                    {
                        guildData.OldRank = oldRank;
                    }
                    else
                    {
                        guildData.OldRank = oldRank + 1;
                    }

                    guildData.GuildName = (string)data["name"];
                    guildData.ReputationPoint = Convert.ToInt32(data["repute"]);
                    guildData.MemberCount = Convert.ToInt32(data["cur_num"]);
                    guildData.MaxCount = Convert.ToInt32(data["max_num"]);
                    guildData.BannerId = Convert.ToInt32(data["flag"]);
                    guildData.Level = Convert.ToInt32(data["level"]);
                    XCPlayerManager.instance.guildRank.Add(guildData);
                    // Each GuildRankData instance is both listed and passed to the cache.
                    EmpireDataCache.CacheData(guildData);
                }
                return true;
            }
            else
                return false;

        }
        else
            return false;
    }
}
