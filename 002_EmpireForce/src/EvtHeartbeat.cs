/*
 * Sends a heartbeat request as soon as it is constructed and reports any response back to
 * WorseAgent.
 */
using UnityEngine;

public class EvtHeartbeat : WWWMessage
{
    public EvtHeartbeat()
    {
        AddData("api_name", WorseAgent.ApiConstant.kPostHeartBeat);
        WorseAgent.SendMessage(this);
    }

    /// <summary>
    /// 收到心跳信息
    /// </summary>
    public override void OnResponse(object o)
    {
        WorseAgent.OnHeartBeatReturn();
    }
}
