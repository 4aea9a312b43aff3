/*
 * Joins a welfare task. On code 0, it updates the gem balance when the reply includes "gem", and
 * only for WEL_ReputFund it notifies WelfareUI. Non-zero codes change nothing.
 */
using UnityEngine;
using System;

public class EvtJoinWelfare : WWWMessage
{
    private string api_name = "event.joinWelfare";

    private EFObjectID mTaskID;

    public EvtJoinWelfare()
    { 
    }

    public void setData(EFObjectID taskID)
    {
        AddData("api_name", api_name);
        AddData("id", ((int)taskID).ToString());
        mTaskID = taskID;
    }

    public void getData()
    {
        int code = Convert.ToInt32(RecvData["code"]);

        if (code == 0)
        {
            if (RecvData.ContainsKey("gem"))
            {
                int remain = Convert.ToInt32(RecvData["gem"]);
                XCPlayerManager.instance.Player.InitGem(remain);
            }

            if (mTaskID == EFObjectID.WEL_ReputFund)
            {
                WelfareUI.instance.UpdateJoinFundCallback(mTaskID);
            }
        }
    }
}
