/*
 * Requests the league leaderboard and, on a "code" of 0, rebuilds the tournament ranking list,
 * optionally updates the player's league level and tells TournamentUI to show normal info. Any
 * other code is passed to TournamentUI's empty display, and false is returned. Parsing therefore
 * also drives the UI and expects TournamentUI.instance to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EvtGetLeagueLeadboard : WWWMessage
{
    private string api_name = "leaderboard.getLeagueList";

    public EvtGetLeagueLeadboard() { }

    public void setData( )
    {
        //add api_name
        AddData("api_name", api_name);
    }

    public bool getData()
    {
        int codeError = Convert.ToInt32(RecvData["code"]);
        if (codeError == 0) 
        {
            List<TournamentRankData> tournamentRankData = XCPlayerManager.instance.mTournamentRankData;
            tournamentRankData.Clear();
	        ArrayList players = RecvData ["players"] as ArrayList;
	        for (int i = 0; i < players.Count; i++) 
	        {
		        Hashtable data = players [i] as Hashtable;
		        TournamentRankData entry = new TournamentRankData ();
		        entry.uid = data ["uid"] as string;
		        entry.nickName = data ["nickname"] as string;
                entry.headIcon = (EFObjectID)Convert.ToInt32(data ["head"]);
		        entry.exp = Convert.ToInt32 (data ["exp"]);
		        entry.curRank = Convert.ToInt32 (data ["rank"]);
		        entry.lastRank = Convert.ToInt32 (data ["l_rank"]);
                entry.repution = Convert.ToInt32(data ["achieve_point"]);
		        // Players without "union_id" get an empty unionID, and their union name and flag
		        // keep their defaults.
		        if (data.ContainsKey ("union_id")) 
		        {
		            entry.unionID = data ["union_id"] as string;
                    entry.unionName = data["name"] as string;
                    entry.unionFlag = Convert.ToInt32(data["flag"]);
		        } else {
			        entry.unionID = string.Empty;
		        }
				tournamentRankData.Add (entry);
	        }
            if(RecvData.ContainsKey("lv"))
            {
                // The old rank is saved before the new one is written so the two can be compared;
                // a negative level is raised to 0, e.g. -1 becomes 0, before the icon is
                // refreshed.
                XCPlayerManager.instance.Player.mTournamentOldRank = XCPlayerManager.instance.Player.mTournamentRank;
                XCPlayerManager.instance.Player.mTournamentRank =(WorseInt)Convert.ToInt32(RecvData["lv"]);
                if((int)XCPlayerManager.instance.Player.mTournamentRank<0)
                    XCPlayerManager.instance.Player.mTournamentRank=0;
                XCPlayerManager.instance.Player.UpdateTourIcon();
            }
            TournamentUI.instance.DisplayNormalInfo();
            return true;
        
        } else
        {
            TournamentUI.instance.DisplayEmpty( codeError );
            return false;
        }
    }
}
