/*
 * Requests the server list for this device and site. getData replaces the player manager's server
 * list and records which server was last played.
 */
using UnityEngine;
using System.Collections;

public class EvtGetVirtualServers : WWWMessage
{
    /// <summary>
    /// Holds the value read in getData; it stays 0 until getData runs.
    /// </summary>
    private int mLastPlay;
    
    public EvtGetVirtualServers()
    {
    }

    public int lastPlay
    {
        get
        {
            return mLastPlay;
        }
    }

    public void setData()
    {
        int site_id = XCPlayerManager.instance.Player.SITE_ID;

        AddData("api_name", WorseAgent.ApiConstant.kGetVirtualServers);
        AddData("device_id", XCPlayerManager.instance.Player.DT_ID);
        AddData("site_id", site_id);
        AddData("ver", Config.Version);
    }
    
    public void getData()
    {
        XCPlayerManager.instance.mServerDataList.Clear();

        mLastPlay = GetInteger("last_play");

        ArrayList gData = GetArrayList("servers");

        for (int i = 0; i < gData.Count; i++)
        {
            Hashtable hash = gData[i] as Hashtable;

            ServerData serverData = new ServerData();
            
            string serverFullName = WWWMessage.GetString(hash["name"]);

            // A full name such as "Alpha#12" gives the name "Alpha" and the number "12".
            string[] tmp = serverFullName.Split('#');

            serverData.name = tmp[0];
            // Without a '#', the entry's index is used instead, so the third server becomes "2".
            serverData.number = tmp.Length > 1 ? tmp[1] : i.ToString();
            serverData.playerCount = WWWMessage.GetInteger(hash["players"]);
            serverData.onlineCount = WWWMessage.GetInteger(hash["online"]);
            serverData.serverID = WWWMessage.GetInteger(hash["server_id"]);
            
            XCPlayerManager.instance.mServerDataList.Add(serverData);
        }
    }

    public override bool IsSequenced
    {
        get
        {
            return false;
        }
    }
}
