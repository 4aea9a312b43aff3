/*
 * Requests the short battle log and replaces the player manager's fast log with one entry per item
 * of the "data" list, each holding nickname, experience, reputation and timestamp.
 */
using System;
using System.Collections;

public class EvtGetFastBattleLog : WWWMessage
{
    private string api_name = "api.getFastBattleLog";

    public EvtGetFastBattleLog() { }

    /// <summary>
    /// Sets the data.
    /// </summary>
    public void setData()
    {
        //add api_name
        AddData("api_name", api_name);
    }


    /// <summary>
    /// Gets the data.
    /// </summary>
    public bool getData()
    {
        if ((bool)RecvData["ret"])
		{
            Hashtable ht = RecvData;
			if (ht != null)
			{
                ArrayList battles = ht["data"] as ArrayList;
                // Cleared only on a successful reply; when "ret" is false, the previous entries
                // stay and false is returned.
                XCPlayerManager.instance.fastBattleLog.Clear();
                for(int i = 0; i < battles.Count; i ++)
                {
                    Hashtable battle = battles[i] as Hashtable;
                    FastBattleLogData newBattle = new FastBattleLogData ();
                    newBattle.NickName = (string)battle ["nickname"];
                    newBattle.Exp = Convert.ToInt32 (battle ["exp"]);
                    // "achieve_point" is stored as ReputationPoint, as in the other battle
                    // messages.
                    newBattle.ReputationPoint = Convert.ToInt32 (battle ["achieve_point"]);
                    newBattle.TimeStamp = Convert.ToInt32 (battle ["timestamp"]);
                    XCPlayerManager.instance.fastBattleLog.Add(newBattle);
                }
			}
			return true;
		}
        return false;
    }
}
