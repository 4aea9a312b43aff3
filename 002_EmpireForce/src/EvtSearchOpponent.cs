/*
 * Asks the server for an opponent. getData reads the opponent id, the battle id and two star
 * tables, wrapping the parsing in a ScriptDebugger trace.
 */
using System.Collections;
using UnityEngine;
using System;

public class EvtSearchOpponent : WWWMessage
{
    public string opponet_id;
    public string battle_id;
    public int[] attackPoints;
    public int[] beAttackPoints;
    private string api_name = "api.searchOpponent";

    public EvtSearchOpponent()
    {
    }

    public void setData()
    {
        AddData("api_name", api_name);
    }

    public bool getData()
    {
        try 
        {
            ScriptDebugger.Begin("ESO2");
            ScriptDebugger.IsNull("rd", RecvData);
            opponet_id = (string)RecvData["opponent_id"];

            // The ids "-1", "-2" and "-3" return false before the battle fields are read, so
            // battle_id and both arrays keep any earlier values.
            if (opponet_id == "-1")
            {
                return false;
            }
            if (opponet_id == "-2")
            {
                return false;
            }
            if (opponet_id == "-3")
            {
                return false;
            }

            battle_id = (string)RecvData["battle_id"];

            Hashtable atkScore = RecvData["attack"] as Hashtable;
            ScriptDebugger.IsNull("atk", atkScore);
            // The array length is the table's entry count, and slot i reads key "star_i", so 3
            // entries read star_0, star_1 and star_2. A missing key converts from null to 0.
            attackPoints = new int[atkScore.Count];
            ScriptDebugger.IsNull("ap", attackPoints);
            for (int i = 0; i < attackPoints.Length; i++)
            {
                attackPoints[i] = Convert.ToInt32(atkScore["star_" + i]);
            }

            atkScore = RecvData["beattack"] as Hashtable;
            ScriptDebugger.IsNull("btk", atkScore);
            beAttackPoints = new int[atkScore.Count];
            ScriptDebugger.IsNull("ap", beAttackPoints);
            for (int i = 0; i < beAttackPoints.Length; i++)
            {
                beAttackPoints[i] = Convert.ToInt32(atkScore["star_" + i]);
            }

            return true;
        }
        catch
        {
            if (RecvData != null)
            {
                ScriptDebugger.Log("rdt",
                                   CustomPlugins.Json.Encode(RecvData));
            }
            ScriptDebugger.Flush();

            throw;
        }
        finally
        {
            ScriptDebugger.End();
        }
    } 
}
