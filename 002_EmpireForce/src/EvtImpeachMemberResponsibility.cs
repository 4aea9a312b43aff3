/*
 * Asks the server to exchange union roles with the given member. Code 0 shows a green success tip,
 * and any other code shows a red failure tip.
 */
using UnityEngine;
using System;

public class EvtImpeachMemberResponsibility : WWWMessage
{
    private string api_name = "union.exchangeRole";

    public EvtImpeachMemberResponsibility()
    { 
    }

    public void setData(string targetUid)
    {
        AddData("api_name", api_name);
        AddData("change_uid", targetUid);
    }

    public void getData()
    {
        int code = Convert.ToInt32(RecvData["code"]);
        if (code == 0)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.MSG_ImpeachSuccess, Color.green);

            // The player's union job changes only when the reply carries "grade".
            if (RecvData.ContainsKey("grade"))
            {
                XCPlayerManager.instance.Player.GuildInfo.Job = Convert.ToInt32(RecvData["grade"]);
            }
        }
        else
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.MSG_ImpeachFail, Color.red);
        }
    }
}
