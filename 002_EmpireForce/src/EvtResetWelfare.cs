/*
 * Requests a reset of one welfare event, shows the processing mask until a reply of any code
 * arrives, then hands the code, the reply and the id to WelfareUI.
 */
using UnityEngine;

public class EvtResetWelfare : CommonWWWEvent
{
    private EFObjectID _id;
    
    public EvtResetWelfare(EFObjectID id) : base("event.resetWelfare")
    {
        _id = id;
        AddData("id", (int)id);
        ProcessingMask.Show();
    }
    
    protected override void response(int code)
    {
        ProcessingMask.Hide();
        WelfareUI.instance.OnWelfareReset(code, RecvData, _id);
    }
}
