/*
 * Fetches challenge battle logs. setData sends type 1 for single and -1 otherwise, and getData
 * replaces the challengeLog list on code 0.
 */
using UnityEngine;
using System.Collections;
using System;

public class EvtLBGetChallengeLog : WWWMessage
{
    private string api_name = "api.getChallengeLog";
    public EvtLBGetChallengeLog()
    {
    }

    public void setData(bool isSingle)
    {
        AddData("api_name", api_name);
        if (isSingle)
        {
            AddData("type", 1);
        }
        else
        {
            AddData("type", -1);
        }
    }

    public void getData()
    {
        int code = Convert.ToInt32(RecvData["code"]);

        if (code == 0)
        {
            // Cleared only on success; on an error the previous logs stay.
            XCPlayerManager.instance.challengeLog.Clear();

            ArrayList LogList = RecvData["logs"] as ArrayList;

            for (int i = 0; i < LogList.Count; i++)
            {
                ChallengeLogData clData = new ChallengeLogData();

                // Each log is a positional array of 12 values: the attacker's id, name, server,
                // union name and flag at 0 to 4, the same for the defender at 5 to 9, stars at 10
                // and time at 11.
                ArrayList Log = LogList[i] as ArrayList;

                clData.attackID = Log[0] as string;
                clData.attackName = Log[1] as string;
                clData.attackServerID = Convert.ToInt32(Log[2]);
                clData.attackUnionName = Log[3] as string;
                clData.attackUnionFlag = Convert.ToInt32(Log[4]);
                clData.defenceID = Log[5] as string;
                clData.defenceName = Log[6] as string;
                clData.defenceServerID = Convert.ToInt32(Log[7]);
                clData.defenceUnionName = Log[8] as string;
                clData.defenceUnionFlag = Convert.ToInt32(Log[9]);
                clData.star = Convert.ToInt32(Log[10]);
                clData.time = Convert.ToInt32(Log[11]);

                // Inserting at index 0 reverses the reply's order, so the last log received ends
                // up first.
                XCPlayerManager.instance.challengeLog.Insert(0, clData);
            }

        }
    }
}
