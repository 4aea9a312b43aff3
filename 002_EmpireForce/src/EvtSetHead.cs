/*
 * Sets the head logo: setData sends the id and remembers it, and getData applies it and refreshes
 * the icon only on code 0.
 */
using System;

public class EvtSetHead : WWWMessage
{
	
	private string api_name = "invite.setHead";
	private EFObjectID mLogoID;
	
	public EvtSetHead ()
	{
	}
	
	public void setData (EFObjectID logoID)
	{
		AddData ("api_name", api_name);
		AddData ("id", (int)logoID);
		mLogoID = logoID;
	}
	
	public void getData ()
	{
		int code = Convert.ToInt32 (RecvData ["code"]);
		if (code == 0) {
			XCPlayerManager.instance.Player.CurLogo = mLogoID;
			XCPlayerManager.instance.Player.UpdateLogoIcon ();
		}
	}
}
