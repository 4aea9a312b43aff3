/// <summary>
/// Sends the player's device token id and site id with the given uid; getData does nothing with the
/// reply.
/// </summary>
public class EvtUpdateDT: WWWMessage
{
	private string api_name = "api.updateDeviceToken";
	
	public EvtUpdateDT ()
	{
	}

	private string uid;
	private string device_token_id;
	
	public void setData(string targetUID)
	{
		device_token_id = XCPlayerManager.instance.Player.DT_ID;
		uid = targetUID;		
		int site_id = XCPlayerManager.instance.Player.SITE_ID;
		AddData ("api_name", api_name);
		AddData ("uid", uid);
		AddData ("device_id", device_token_id);
		AddData ("site_id", site_id);
	}
	
	public void getData ()
	{
	}
	
}
