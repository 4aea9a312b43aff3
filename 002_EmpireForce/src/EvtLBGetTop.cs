/*
 * Requests the first max leaderboard entries (start 0, end max, type 1). getData converts the
 * reply with ToLocalPlayerRankFormat, then fills the challenge flag, the remaining times and the
 * playerRank list in ascending rank order.
 */
using UnityEngine;
using System;
using System.Collections;

public class EvtLBGetTop : WWWMessage
{
    private string api_name = "leaderboard.getList";

    public EvtLBGetTop()
    {
    }

    public void setData(int max)
    {
        AddData("api_name", api_name);
        AddData("start", 0);
        AddData("end", max);
        AddData("type", 1);
    }

    public void getData()
    {
        Hashtable data = EFGlobal.instance.ToLocalPlayerRankFormat(RecvData);

        // A null converted table leaves all manager state untouched.
        if (data != null)
        {
            // Only status -1 disables challenges; any other value enables them.
            if (Convert.ToInt32(data["status"]) == -1)
            {
                XCPlayerManager.instance.challengeFlag = false;
            }
            else
            {
                XCPlayerManager.instance.challengeFlag = true;
            }

            // "left_time" is read from the raw reply, while "status" and "playerRank" come from
            // the converted table.
            XCPlayerManager.instance.challengeLeftTimes = Convert.ToInt32(RecvData["left_time"]);
            ArrayList rankData = data["playerRank"] as ArrayList;
            XCPlayerManager.instance.playerRank.Clear();

            for (int i = 0; i < rankData.Count; i++)
            {
                Hashtable t = rankData[i] as Hashtable;

                PlayerRankData c = new PlayerRankData();

                c.UID = (string)t["uid"];
                c.Rank = Convert.ToInt32(t["rank"]);
                // OldRank comes from "s_rank".
                c.OldRank = Convert.ToInt32(t["s_rank"]);
                c.NickName = (string)t["nickname"];
                c.Exp = Convert.ToInt32(t["exp"]);
                c.ReputationPoint = Convert.ToInt32(t["achieve_point"]);
                c.GuildID = (string)t["union_id"];
                c.GuildName = (string)t["name"];
                c.BannerId = Convert.ToInt32(t["flag"]);

                // LogoID is set only when "head" is present.
                if (t.ContainsKey("head"))
                {
                    c.LogoID = (EFObjectID)Convert.ToInt32(t["head"]);
                }
                
                // Only "can" equal to 1 marks the player as attackable.
                if (Convert.ToInt32(t["can"]) == 1)
                {
                    c.CanBeAttacked = true;
                }
                else
                {
                    c.CanBeAttacked = false;
                }

                // Keeps the list ascending by rank: each entry goes before the first strictly
                // larger rank. Ranks 3,1,3 give [3], [1,3], then [1,3,3], with the later 3 placed
                // after the earlier one.
                if (XCPlayerManager.instance.playerRank.Count == 0)
                {
                    XCPlayerManager.instance.playerRank.Add(c);
                }
                else
                {
                    bool insert = false;
                    for (int j = 0; j < XCPlayerManager.instance.playerRank.Count; j++)
                    {
                        if (c.Rank < XCPlayerManager.instance.playerRank[j].Rank)
                        {
                            XCPlayerManager.instance.playerRank.Insert(j, c);
                            insert = true;
                            break;
                        }
                    }
                    if (!insert)
                    {
                        XCPlayerManager.instance.playerRank.Add(c);
                    }
                }
            }
        }
    }
}
