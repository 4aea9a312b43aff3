/*
 * Spends score through the server. getData stores the remaining score in retRed on code 0,
 * otherwise calls MessageNeedReset. It returns the server code in every case and hides the mask.
 */
using UnityEngine;
using System;

public class EvtRedCheck : WWWMessage
{
    public WorseInt retRed;
    private string api_name = "api.useScore";

    public EvtRedCheck()
    { 
    }

    public void setData(int redNum)
    {
        AddData("api_name", api_name);
        AddData("score", redNum);
        ProcessingMask.Show();
    }

    public int getData()
    {
        int code = Convert.ToInt32(RecvData["code"]);

        if (code == 0)
        {
            retRed = Convert.ToInt32(RecvData["score"]);
        }
        else
        {
            EFGlobal.instance.MessageNeedReset(-10000, (-10000).ToString());
        }

        ProcessingMask.Hide();

        return code;
    }
}
