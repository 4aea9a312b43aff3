/*
 * Requests the server timestamp and keeps the "server_ts" value as a 64-bit integer in
 * server_time.
 */
using System;

public class EvtGetServerTS : WWWMessage
{

    public long server_time;
    private string api_name = "api.getServerTS";
    
    public EvtGetServerTS() { }

    public void setData()
    {
        //add api_name
        AddData("api_name", api_name);
    }

    public void getData()
    {
        server_time = Convert.ToInt64(RecvData["server_ts"]);
    }
}
