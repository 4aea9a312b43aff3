/*
 * Sends a union message to a target. getData returns the "ret" flag, stores "code_error" in
 * CodeError on failure and puts back 255 on success.
 */
using UnityEngine;
using System;

public class EvtSendUnionMail : WWWMessage
{
    private string api_name = "message.sendUnionMessage";

    /// <summary>
    /// 255 is both the initial value and the value restored on success.
    /// </summary>
    public int CodeError = 255;

    public EvtSendUnionMail()
    { 
    }

    public void setData(string targetID)
    {
        AddData("api_name", api_name);
        AddData("receive_id", targetID);
    }

    public bool getData()
    {
        if (!Convert.ToBoolean(RecvData["ret"]))
        {
            CodeError = Convert.ToInt32(RecvData["code_error"]);
            return false;
        }
        else
        {
            CodeError = 255;
            return true;
        }
    }
}
