/*
 * Healing zone: Init derives a duration and a per-second heal from upgrade data and level, and
 * starts a visual effect for that duration. Update then heals every avatar-skill target in range
 * about once a second by sending negative attack values. When the duration is over it destroys the
 * object, which also removes the effect and, in PvP, reports the item use as complete.
 */
using System.Collections.Generic;

using UnityEngine;
using EmpireForce;

public class CureAvater : MonoBehaviour
{	
	#region Input
	public GameObject cureEffect;
	#endregion

	CurePredefinedData mData;
	CureUpgradePredefinedData mUpdateData;
	
	WorseInt mCureLastSecond;
	WorseFloat mCureRange;
	WorseInt mCureValuePreSecond;
	float mLastTime;  //总共的时间
	float mTrigTime; //1秒判断一次
	
	bool mHasTrig;
	GameObject mCureEffectObject;
	
	
	public void Init(CurePredefinedData data, int level) {
		mData = data;
		mUpdateData = mData.GetUpgradeData(level);
		// Both values grow by the per-level increment truncated to int, e.g. 5 + (int)(1.5 × 2) =
		// 8 seconds.
		mCureLastSecond = (int)mUpdateData.cureLastSecond	+ (int)((float)mUpdateData.upCureLastSecond * level);
		mCureRange = mUpdateData.cureRange;
		mCureValuePreSecond = (int)mUpdateData.cureValuePreSecond + (int)((float)mUpdateData.upCureValuePreSecond * level);
		
		mCureEffectObject = Instantiate (cureEffect, transform.position, Quaternion.identity) as GameObject;
		
		mCureEffectObject.GetComponent<EffectTimeScale>().Play((int)mCureLastSecond/1.0f);
		
		mLastTime = 0f;
		mTrigTime = 0f;
		
		mHasTrig = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(mHasTrig) {
			// Uses the scaled frame time, so timing follows game time and stops while paused.
			mLastTime+=Time.deltaTime;
			mTrigTime+=Time.deltaTime;
			
			if (mLastTime > (int)mCureLastSecond) {
				mHasTrig = false;
				Destroy (this.gameObject);
			} else if (mTrigTime > 1) {
				List<EFObject> array = EFCamera.instance.activeSceneManager.GetAvaterSkillTargetList(transform.position, mCureRange, false);
				foreach(EFObject army in array)
				{
					MessageRouter.instance.SendAttackMessage(-(int)mCureValuePreSecond, army.uID, 0, false, army.objectID, 0, 0, 0, false);
				}
				
				// The timer is reset to 0 rather than reduced by 1, so leftover time is dropped
				// and ticks run slightly more than a second apart.
				mTrigTime = 0;
			}
			
			
			
		}
		
	}
	
	void OnDestroy()
	{
		if (mCureEffectObject != null) Destroy (mCureEffectObject);
		mCureEffectObject = null;
		
		if ((EFCamera.instance.activeSceneManager as XCPVPSceneManager)) {
			(EFCamera.instance.activeSceneManager as XCPVPSceneManager).UseItemComplete();
		}
		
	}
}
