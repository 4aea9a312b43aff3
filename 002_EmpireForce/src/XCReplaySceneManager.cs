/*
 * Runs a battle scene for replay playback: after base setup it counts non-wall buildings and fills
 * storages from the opponent's gold and food. Star and damage updates go to the replay UI, and
 * each fixed tick advances the replay after the base logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class XCReplaySceneManager  : XCHighLimitSceneManger
{
	public MagicMeteor m_Meteor;
	public MagicFrozen m_Frozen;


	public XCReplaySceneManager()
	{

	}
	
	/// <summary>
	/// Does nothing, so presses on the scene have no effect.
	/// </summary>
	public override void OnPress(GameObject obj, Vector3 hitPos)
	{

	}

	public override void OnCreate( List<ObjectData> initData )
	{
		base.OnCreate( initData );

        // Walls are subtracted so only non-wall buildings count.
        mBuildingNum = GetBattleBuildingList().Count - mDictWall.Count;
        AssignResourceToStorages(Resource.RESOURCE_Gold, mOpponentData.GetGold());
        AssignResourceToStorages(Resource.RESOURCE_Food, mOpponentData.GetFood());
	}

    protected override void UpdateStarCount(int star)
    {
        XCGameManager.instance.ReplayUI.UpdateOverallDamageStars(star);
    }

    protected override void UpdateDamagePercent(int percent)
    {
        XCGameManager.instance.ReplayUI.UpdateOverallDamagePercent(percent);
    }

    public override void FixedUpdateLogic()
    {
        base.FixedUpdateLogic();
        // Runs after the base tick, so replay frames follow the scene update.
        XCReplayManager.instance.FixedUpdateLogic();
		XCReplayManager.instance.UpdateFrame();
    }

	public void ReplayCastMagic( EFObjectID id, Vector3 pos )
	{
		// Any id other than meteor or ice casts nothing.
		switch( id )
		{
		case EFObjectID.TMID_Metro:
			CastMagic( m_Meteor, pos );
			break;

		case EFObjectID.TMID_Ice:
			CastMagic( m_Frozen, pos );
			break;
		}
	}
}
