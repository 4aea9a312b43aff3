/*
 * Requests up to a given number of random players and, when "ret" is true, replaces the invite
 * list with their ID, nickname, experience and reputation.
 */
using System;
using System.Collections;

public class EvtGetRandomPlayers : WWWMessage
{
    private string api_name = "union.getRandomPlayers";

    public EvtGetRandomPlayers() { }

    public void setData(int max)
    {
        //add api_name
        AddData("api_name", api_name);
        // The limit is sent as "number"; the loop below takes whatever list comes back without
        // checking it against this value.
        AddData("number", max);
    }

    public bool getData()
    {        
        if ((bool)RecvData["ret"])
        {
            ArrayList players = RecvData["user_infos"] as ArrayList;

            // Cleared only on success, so a false "ret" keeps the previous invite list.
            XCPlayerManager.instance.invitePlayers.Clear();
            for (int i = 0; i < players.Count; i ++)
            {
                Hashtable data = players[i] as Hashtable;
                InvitePlayerData invitePlayer = new InvitePlayerData();
                invitePlayer.UID = (string)data["uid"];
                invitePlayer.NickName = (string)data["nickname"];
                invitePlayer.Exp = Convert.ToInt32(data["exp"]);
                invitePlayer.ReputationPoint = Convert.ToInt32(data["achieve_point"]);
                XCPlayerManager.instance.invitePlayers.Add(invitePlayer);
            }            
            return true;
        }
        return false;
    }
}
