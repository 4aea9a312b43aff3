/// <summary>
/// Sends a member's uid and new responsibility value to the union; the reply is not read.
/// </summary>
public class EvtUpdateMemberResponsibility: WWWMessage
{
	private string api_name = "union.updateMemberResponsibility";
	
	public EvtUpdateMemberResponsibility ()
	{

	}

	public void setData(string uid, int job)
	{
		AddData ("api_name", api_name);
		AddData ("member_uid", uid);
		AddData ("rsp_val", job);
	}
	
	public void getData ()
	{
	}
}
