/// <summary>
/// Reports an attack on the opponent: encode adds the opponent's GUID and the star and score from
/// the active battle scene manager.
/// </summary>
public class EvtSetBeAttackedShield: WWWMessage
{

	private string api_name = "api.beAttackedShield";

	public EvtSetBeAttackedShield ()
	{
	}


	public override void encode ()
	{
		base.encode ();

		XCBattleSceneManager viewer = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
		AddData ("api_name", api_name);
		AddData ("uid", XCPlayerManager.instance.Opponent.GUID);
		AddData ("star", viewer.star);
		AddData ("score", viewer.score);
	}

	public void getData ()
	{}
}
