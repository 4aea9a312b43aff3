/*
 * Requests a revenge attack on a chosen player through api.revenge and reads the reply. On success
 * it stores the battle id and both star tables, then sends OnCloseClick to EmpireAndRankUI. On
 * failure it records the target's status and, for a shielded target, the shield time.
 */
using System.Collections;

public class EvtAttackAppointPlayer: WWWMessage
{
    public string opponet_id;
    public string battle_id;
    public int[] attackPoints;
    public int[] beAttackPoints;
	
	public string target_status;
	public int time;
	
    private string api_name = "api.revenge";

    public EvtAttackAppointPlayer()
    {
    }

    public void setData(string uid, string battleID)
    {
        AddData("api_name", api_name);
        AddData("appoint_uid", uid);
        // A null battleID sends only api_name and appoint_uid.
        if (battleID != null)
        {
            AddData("battle_id", battleID);
        }
        opponet_id = uid;
    }

    public bool getData()
    {
        if ((bool)RecvData["ret"])
        {
            Hashtable data = RecvData["data"] as Hashtable;
            battle_id = (string)data["battle_id"];

            Hashtable points = data["attack"] as Hashtable;
            // The array is sized by the entry count and filled from keys star_0 upward, so
            // {star_0:5, star_1:8} gives [5, 8]. A missing key reads as null and converts to 0.
            attackPoints = new int[points.Count];
            for (int i = 0; i < attackPoints.Length; i++)
            {
                attackPoints[i] = System.Convert.ToInt32(points["star_" + i]);
            }

            points = data["beattack"] as Hashtable;
            beAttackPoints = new int[points.Count];
            for (int i = 0; i < beAttackPoints.Length; i++)
            {
                beAttackPoints[i] = System.Convert.ToInt32(points["star_" + i]);
            }
			
			
			//For revenge: close stats aftrer click attack button.
			EmpireAndRankUI.instance.SendMessage("OnCloseClick");
            return true;
        }
        
		Hashtable errHt=RecvData["data"] as Hashtable;
		target_status = (string)errHt["status"];
		if(target_status== "onshield")
		{
			time = System.Convert.ToInt32(errHt["time"]);
		}
		
        return false;
    }
}
