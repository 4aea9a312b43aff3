/*
 * Requests the union activity ranking (start 0, end 50, type 4) and rebuilds actieveRank from the
 * reply on code 0; other codes leave the list as it was.
 */
using UnityEngine;
using System.Collections;
using CustomPlugins;

/// <summary>
/// リーダーボード-集団戦ランキング
/// </summary>
public class EvtLBGetTopActive : CommonWWWEvent 
{
    public EvtLBGetTopActive() : base("leaderboard.getList") 
    {
        AddData("start", 0);
        AddData("end", 50);
        AddData("type", 4);
    }

    protected override void response(int code)
    {
        if (code != 0)
        {
            return;
        }

        ArrayList rankData = GetArrayList("unions");

        XCPlayerManager.instance.actieveRank.Clear();

        foreach (var item in rankData)
        {
            Hashtable t = (Hashtable)item;
            
            // Rank is not read from the reply. It is the list position plus one, so the first
            // union is 1 and the second is 2, which relies on the reply's order. The short keys
            // "a", "lv", "cur", "max" and "f" map to reputation, level, member count, capacity and
            // banner.
            GuildRankData data = new GuildRankData
            {
                Rank = XCPlayerManager.instance.actieveRank.Count + 1,
                GuildID = WWWMessage.GetString(t["id"]),
                GuildName = WWWMessage.GetString(t["name"]),
                ReputationPoint = WWWMessage.GetInteger(t["a"]),
                Level = WWWMessage.GetInteger(t["lv"]),
                MemberCount = WWWMessage.GetInteger(t["cur"]),
                MaxCount = WWWMessage.GetInteger(t["max"]),
                BannerId = WWWMessage.GetInteger(t["f"]),
            };
            
            XCPlayerManager.instance.actieveRank.Add(data);
        }
    }
}
