/*
 * Summons troops for a hero at intervals in battle and PVP scenes. Init derives the troop type,
 * level, count and interval from the hero's recall config and arms the timer. FixedUpdate then
 * spawns a wave each interval while the hero runs a HeroStateMachine. In PVP it spawns only once,
 * after which Close stops it.
 */
using UnityEngine;
using EmpireForce;

public class ReCall : MonoBehaviour {
	WorseInt mIntverl;
	WorseInt mCount;
	WorseInt mLevel;

	EFObjectID mObjectID;

	Hero mHero;

	bool NeedRecall;
	public EFObject[] mCallArmyList;
	/// <summary>
	/// Starts high so the first qualifying FixedUpdate spawns at once rather than after one
	/// interval.
	/// </summary>
	private float time = 9999;

	public void Init(Hero hero)
	{
		//恢复复位英雄的召唤信息to    XCPVPSceneManager:InitHeroState用到
		if(EFCamera.instance.activeSceneManager is XCBattleSceneManager || EFCamera.instance.activeSceneManager is XCPVPSceneManager)
		{
			mHero = hero;
			
			if(mHero.mRecallConfig!=null)
			{
				mObjectID = mHero.mRecallConfig.objectID;
				mIntverl = (int)mHero.mRecallConfig.cooldownTime;
				mLevel = (int)mHero.mRecallConfig.objectLevel;
				// The count is the first enhance value plus its per-level upgrade times the item
				// level, rounded down; 3 plus 0.5 at item level 4 gives 5.
				mCount = Mathf.FloorToInt(mHero.mRecallConfig.enhance_cfgs[0].val + mHero.mRecallConfig.enhance_cfgs[0].upgradeVal * mHero.mRecallConfig.itemLevel);

				//PVP模式单位血量
				if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
				{
					// The count is multiplied by the scale, then rounded down. For example, 4 troops at 1.5 gives 6.
					mCount = (int)(mCount * PvPPredefinedData.Instance.RecallScale);
					if(mCount > PvPPredefinedData.Instance.ArmyMax)
						mCount = PvPPredefinedData.Instance.ArmyMax;

					mIntverl = 0;
					mHero.PvPArmyID = mObjectID;

					// Applied after the ArmyMax cap, so the HP scaling acts on the capped count.
					if(XCGameManager.instance.currentMode == GameMode.MODE_WAR)
					{
						if(mHero.heroData.friend)
						{
							mCount =(int)(mCount * CityWar2Data.Instance.mPlayerData.GetHPPercent());
						}
						else
						{
							mCount = (int)(mCount * CityWar2Data.Instance.mPlayerData.GetEnemyHPPercent());
						}
					}
				}

				// Sized to the final count; OnSupportCall receives this array for the spawned
				// units.
				mCallArmyList = new EFObject[mCount];
				NeedRecall=true;
			}
		}
	}

	public void Close()
	{
		NeedRecall=false;
	}

	void FixedUpdate()
	{
		if(NeedRecall && mHero.GetStateMachine() is HeroStateMachine)
		{
			time += Time.fixedDeltaTime;
			if(time>mIntverl)
			{
				genarateArmy();
				time=0;
				//PVP模式下刷一次就不刷新了
				if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
				{
					Close();
				}
			}
		}
	}

	private void genarateArmy()
	{
		if(mCallArmyList != null)
		{
			Vector3 pos = transform.position;
			if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
			{
				MapPos _mapPos = EFUtility.OneDimenToTwoDimen(mHero.PVPStartPos, ObjectType.OT_Avatar);
				pos = EFUtility.MapPosToWorldPos(_mapPos,ObjectType.OT_Avatar);
			}

			EFCamera.instance.activeSceneManager.OnSupportCall(mObjectID, mLevel, pos, mHero.friend, mCallArmyList, mHero.heroData.PvPFormID);

			//PVP模式下召唤单位增加减伤
			if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
			{
				foreach(Army army in mCallArmyList)
				{
					army.source = ArmySource.Hero;
					// The damage reduction factor grows by 0.01 per item level, so item level 20
					// gives 1.2.
					float _damageReduce = mHero.mRecallConfig.itemLevel / 100f + 1;
					army.DamageReduce(_damageReduce);
				}
			}
		}
	}
}
