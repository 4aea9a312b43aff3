/*
 * Loads the global challenge leaderboard into the player manager: whether challenges are open, the
 * remaining times, and the challengeRank list kept in ascending rank order.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 获挑战赛排名
/// </summary>
public class EvtLBGetChallenge : WWWMessage
{
    private string api_name = "leaderboard.getGlobalList";

    public EvtLBGetChallenge()
    {
    }

    public void setData()
    {
        AddData("api_name", api_name);
    }

    public void getData()
    {
        Hashtable data = RecvData;
        // A null reply leaves all manager state untouched.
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

            XCPlayerManager.instance.challengeLeftTimes = Convert.ToInt32(data["left_time"]);
            ArrayList rankData = data["players"] as ArrayList;
            XCPlayerManager.instance.challengeRank.Clear();

            for (int i = 0; i < rankData.Count; i++)
            {
                Hashtable t = rankData[i] as Hashtable;
                ChallengeRankData c = new ChallengeRankData();
                c.UID = (string)t["uid"];
                c.Rank = Convert.ToInt32(t["rank"]);
                // OldRank comes from "g_rank".
                c.OldRank = Convert.ToInt32(t["g_rank"]);
                c.NickName = (string)t["nickname"];
                c.Exp = Convert.ToInt32(t["exp"]);
                c.ReputationPoint = Convert.ToInt32(t["achieve_point"]);
                c.GuildID = (string)t["union_id"];
                c.GuildName = (string)t["name"];
                c.BannerId = Convert.ToInt32(t["flag"]);
                c.ServerId = Convert.ToInt32(t["server_id"]);

                // LogoID is set only when "head" is present; otherwise it keeps its default.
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

                // Insertion sort: each entry goes before the first existing entry with a strictly
                // larger rank, or at the end. Ranks arriving 5,2,7,2 give [5], [2,5], [2,5,7],
                // then [2,2,5,7], so equal ranks keep their arrival order.
                if (XCPlayerManager.instance.challengeRank.Count == 0)
                {
                    XCPlayerManager.instance.challengeRank.Add(c);
                }
                else
                {
                    bool insert = false;
                    for (int j = 0; j < XCPlayerManager.instance.challengeRank.Count; j++)
                    {
                        if (c.Rank < XCPlayerManager.instance.challengeRank[j].Rank)
                        {
                            XCPlayerManager.instance.challengeRank.Insert(j, c);
                            insert = true;
                            break;
                        }
                    }
                    if (!insert)
                    {
                        XCPlayerManager.instance.challengeRank.Add(c);
                    }
                }
            }
        }
    }
}
