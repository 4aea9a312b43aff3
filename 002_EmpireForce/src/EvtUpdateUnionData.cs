/// <summary>
/// Updates the union's slogan, requirement and banner. setData keeps the three values and sends
/// them, and getData copies the kept values into the player's GuildInfo without reading the reply.
/// </summary>
public class EvtUpdateUnionData: WWWMessage
{
	private string api_name = "union.updateUnionData";
	private string mDescription;
	private int mRequirementID;
	private int mBannerID;
	
	public EvtUpdateUnionData ()
	{
	}

	public void setData(string description, int requirementId, int bannerId)
	{
		mDescription = description;
		mRequirementID = requirementId;
		mBannerID = bannerId;
		
		AddData ("api_name", api_name);
		AddData ("slogan", description);
		AddData ("restriction", requirementId);
		AddData ("flag", bannerId);
	}
	
	public void getData ()
	{
		XCPlayerManager.instance.Player.GuildInfo.Description = mDescription;
		
		XCPlayerManager.instance.Player.GuildInfo.RequirementId = mRequirementID;
		
		XCPlayerManager.instance.Player.GuildInfo.BannerId = mBannerID;
	}
}
