/*
 * Sends the client's version and file hash for an Android build, then reports whether the server's
 * check result is anything other than "error".
 */
using System;

public class EvtGetServerUT : WWWMessage
{ 
	private string api_name = "api.checkClientFile";

    public EvtGetServerUT() { }

    public void setData(string md5)
    {
        //add api_name
        AddData("api_name", api_name);       
        AddData("client_type", "android");
		AddData("client_version", Config.Version);
        AddData("client_md5", md5);

    }
	
	public bool getData()
	{
		if( Convert.ToString( RecvData["check_res"]) == "error" )
		    return false;
        return true;  
	}
}
