/*
 * Reports the star result of a finished challenge through api.endChallenge and reads back the
 * updated star tables and gem count. getData returns true only for reply code 0.
 */
using System.Collections;

public class EvtBattleEndChallenge: WWWMessage
{
    public string battle_id;
    public int[] attackPoints;
    public int[] beAttackPoints;
    public string opponet_id;
    public int retCode;
		
    private string api_name = "api.endChallenge";

    public EvtBattleEndChallenge()
    {
    }

    public void setData(int star)
    {
        AddData("api_name", api_name);
        AddData("star", star);
        // The challenge type comes from the global isSingleChallenge flag rather than a parameter,
        // mapping true to 1 and false to -1 as the start request does.
        if (XCPlayerManager.instance.isSingleChallenge)
            AddData("type", 1);
        else
            AddData("type", -1);
    }

    public bool getData()
    {
        retCode = System.Convert.ToInt32(RecvData["code"]);
        Hashtable data = (Hashtable)RecvData["data"];
        if (retCode == 0)
        {
            battle_id = (string)data["battle_id"];

            Hashtable points = data["attack"] as Hashtable;
            // Unlike the start request, every attack entry is kept as read, from star_0 to
            // star_(n-1).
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
            
            int gems= System.Convert.ToInt32(data["gem"]);
			XCPlayerManager.instance.Player.InitGem(gems);
			
            return true;
        }
        return false;
    }
}
