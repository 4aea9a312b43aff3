/*
 * Saves a building layout for the player or the opponent. It sends the owner's uid, the queued
 * deleted building ids and the full map from SaveToString, and returns true if either list was
 * added.
 */
using UnityEngine;
using System.Collections;

public class EvtSetAndDeleteBuildDatas : WWWMessage
{
    private string api_name = "api.setAndDeleteBuildDatas";

    public EvtSetAndDeleteBuildDatas()
    { 
    }

    /// <summary>
    /// 设置所有布局数据，玩家或者对手
    /// </summary>
    /// <param name="isPlayer">If set to <c>true</c> is player.</param>
    public bool setData(bool isPlayer)
    {
        bool ret = false;
        AddData("api_name", api_name);
        PlayerData data;
        if (isPlayer)
        {
            data = XCPlayerManager.instance.Player;
            AddData("uid", XCPlayerManager.instance.Player.GUID);
        }
        else
        {
            data = XCPlayerManager.instance.Opponent;
            AddData("uid", XCPlayerManager.instance.Opponent.GUID);
        }
        if (data.deleteBuildingList.Count > 0)//删除的建筑
        {
            ArrayList deviceBuildIDList = RequireArrayList("build_ids");
            for (int i = 0; i < data.deleteBuildingList.Count; i++)
            {
                AddData(deviceBuildIDList, data.deleteBuildingList[i]);
            }
            // Pending deletions are cleared as soon as they are copied into the request, before
            // any reply, so a later call does not resend them.
            data.deleteBuildingList.Clear();
            ret = true;
        }

        Hashtable mapData = XCDataManager.instance.SaveToString(false, isPlayer);
        // When SaveToString returns null, "build_list" is omitted and only the deletions decide
        // the result.
        if (mapData != null)
        {
            ArrayList mapDatas = mapData["map"] as ArrayList;

            ArrayList map = RequireArrayList("build_list");
            
            for (int i = 0; i < mapDatas.Count; i++)
            {
                AddData(map, mapDatas[i] as Hashtable);
            }

            ret = true;
        }

        return ret;
    }
}
