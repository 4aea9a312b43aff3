/*
 * Fires its skill on a random roll against a set probability, or without a roll in PVP scenes.
 */
using EmpireForce;
using UnityEngine;

public class ProbTrigger : TriggerBase
{
	protected WorseFloat mProbability;
	
	protected int mUID;
	
	
	public int uID
	{
		get{ return mUID; }
		set{ mUID = value; }
	}
	
	public float probablility
	{
		get{ return mProbability; }
		set{ mProbability = value; }
	}
	
	//随机判断过就无条件给结果，PVP始终触发技能
	public void TriggerCheck()
	{
		// PVP模式始终触发
		if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
		{
			Trigger();
		}
		else
		{
			// Rolls with the generator keyed by mUID; a roll equal to the probability still fires.
			int r = RandomManager.instance.Get(mUID).Rand();
			if( r <= (float)mProbability )
			{
				Trigger();
			}
		}
	}
}
