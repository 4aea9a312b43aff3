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
        if (XCPlayerManager.instance.isSingleChallenge)
            AddData("type", 1);
        else
            AddData("type", -1);
    }

    public bool getData()
    {
        retCode = System.Convert.ToInt32(RecvData["code"]);
        Hashtable taskHt = (Hashtable)RecvData["data"];
        if (retCode == 0)
        {
            battle_id = (string)taskHt["battle_id"];

            Hashtable hashtable2 = taskHt["attack"] as Hashtable;
            attackPoints = new int[hashtable2.Count];
            for (int i = 0; i < attackPoints.Length; i++)
            {
                attackPoints[i] = System.Convert.ToInt32(hashtable2["star_" + i]);
            }

            hashtable2 = taskHt["beattack"] as Hashtable;
            beAttackPoints = new int[hashtable2.Count];
            for (int i = 0; i < beAttackPoints.Length; i++)
            {
                beAttackPoints[i] = System.Convert.ToInt32(hashtable2["star_" + i]);
            }
            
            int gems= System.Convert.ToInt32(taskHt["gem"]);
			XCPlayerManager.instance.Player.InitGem(gems);
			
            return true;
        }
        return false;
    }
}
