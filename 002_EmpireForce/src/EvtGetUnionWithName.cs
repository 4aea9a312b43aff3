/*
 * Searches unions by name. setData sends the search text and the maximum number of results, and
 * getData rebuilds the player manager's guild search list from the reply, also caching each union.
 */
using UnityEngine;
using System.Collections;
using System;

//获取检索的名字获取公会
public class EvtGetUnionWithName : WWWMessage
{
    private string api_name = "union.getUnionsWithName";

    public EvtGetUnionWithName()
    {
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="searchName">Search name.</param>
    /// <param name="limit">Limit.</param>
    public void setData(string searchName, int limit)
    {
        AddData("api_name", api_name);
        AddData("name", searchName);
        AddData("number", limit);
    }

    public bool getData()
    {
        ArrayList guildList = RecvData["unions"] as ArrayList;
        // The list is cleared before ret is checked, so a failed search leaves it empty.
        XCPlayerManager.instance.guildSearch.Clear();

        // When ret is false, the not-found tip is shown and "unions" is never read.
        if (!(bool)RecvData["ret"])
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.MSG_NotFoundUnion);
            return false;
        }
        else
        {
            for (int i = 0; i < guildList.Count; i++)
            {
                Hashtable gData = guildList[i] as Hashtable;
                
                // The reply's short keys map onto GuildJoinData; "restriction" goes through
                // GetInteger while the others use Convert.ToInt32.
                GuildJoinData data = new GuildJoinData
                {
                    GuildID = (string)gData["union_id"],
                    GuildName = (string)gData["name"],
                    ReputationPoint = Convert.ToInt32(gData["repute"]),
                    MemberCount = Convert.ToInt32(gData["cur_num"]),
                    MaxCount = Convert.ToInt32(gData["max_num"]),
                    BannerId = Convert.ToInt32(gData["flag"]),
                    Level = Convert.ToInt32(gData["level"]),
                    RequirementId = GetInteger(gData["restriction"]),
                };
                
                XCPlayerManager.instance.guildSearch.Add(data);
                
                // Each result also goes to EmpireDataCache, so other screens can reuse it.
                EmpireDataCache.CacheData(data);
            }

            return true;
        }
    }
}
