/*
 * Starts a challenge against an opponent through api.challenge, sending type 1 for a single
 * challenge and -1 otherwise. getData succeeds only when the reply code is 0. It then stores the
 * battle id, builds the attack and be-attack star tables from star_N keys and reloads the player's
 * gem count from the reply.
 */
using System.Collections;

public class EvtBattleChallenge: WWWMessage
{
    public string battle_id;
    public int[] attackPoints;
    public int[] beAttackPoints;
    public string opponet_id;
    public int retCode;
    public bool isSingle;

    private string api_name = "api.challenge";

    public EvtBattleChallenge()
    {
    }

    public void setData(string opponentID, bool single)
    {
        AddData("api_name", api_name);
        AddData("op_id", opponentID);
        opponet_id=opponentID;
        isSingle = single;

        if (isSingle)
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
            attackPoints = new int[points.Count];
            for (int i = 0; i < attackPoints.Length; i++)
            {
                attackPoints[i] = System.Convert.ToInt32(points["star_" + i]);
                // After reading, entries 0 and 1 of the attack table are overwritten with 0, so
                // {star_0:3, star_1:4, star_2:6} yields [0, 0, 6].
                if (i < 2)
                {
                    attackPoints[i] = 0;
                }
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
        else
        {
            return false;
        }
    }
}
