/*
 * Sends the offline request as soon as it is constructed.
 */
using UnityEngine;

public class EvtOffline : WWWMessage
{
    public EvtOffline()
    {
        AddData("api_name", "api.offline");
        WorseAgent.SendMessage(this);
    }
}
