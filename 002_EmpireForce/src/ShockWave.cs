/*
 * A probability-triggered skill that fires a ShockWaveBall forward from the hero.
 * InitWithPredefinedData reads range, speed, distance and the level-scaled chance, and takes the
 * hero's skill value as damage, reduced in PVP. Init passes the chance to the ProbTrigger. Each
 * successful Trigger spawns a ball that reads these values through the properties.
 */
using EmpireForce;
using UnityEngine;

[RequireComponent(typeof(ProbTrigger))]
public class ShockWave : EFSkill
{

	private static float LIFE_TIME = 5;

	public ShockWaveBall ballPrefab;

	WorseInt mAttackValue;
	WorseFloat mAttackRange;
	WorseFloat mSpeed;
	WorseFloat mDistance;
	WorseFloat mProbability;
	ProbTrigger mProbTrigger;


	public WorseInt		attackValue 	{	get{	return mAttackValue;	} 	}
	public WorseFloat	attackRange		{	get{	return mAttackRange;	}	}
	public WorseFloat	speed			{	get{	return mSpeed;			}	}
	public WorseFloat	distance		{	get{	return mDistance;		}	}

	protected override void InitWithPredefinedData()
	{
		ShockWavePredefinedData preData = EFUtility.GetSkillPreData().shockWave;

		mTriggerTime = preData.triggerTime;
		mTotalTime = preData.totalTime;
		
		mAttackRange = preData.attackRange;
		mSpeed 		 = preData.speed;
		mDistance 	 = preData.distance;
		
		// level is one less than the hero's level, so a level 3 hero asks for upgrade data 2 and
		// gets probability plus twice upProbability.
		int level = mHero.level - 1;
		ShockWaveUpgradePredefinedData up = preData.GetUpgradeData( level );
		
		mAttackValue = mHero.attackComponent.skillValue;
		mProbability = up.probability + up.upProbability * level;

		//PVP模式SkillScale
		if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
		{
			mAttackValue = (int)(mAttackValue * PvPPredefinedData.Instance.skillAttackReduce);
		}
	}

	public override void Init( Hero hero )
	{
		base.Init( hero );
		mProbTrigger = mTrigger as ProbTrigger;
		if( mProbTrigger != null )
		{
			mProbTrigger.probablility = mProbability;
		}
	}

	public void TriggerCheck()
	{
		mProbTrigger.TriggerCheck();
	}

	public override void Trigger()
	{		
		base.Trigger();

		ShockWaveBall ball = Instantiate( ballPrefab, transform.position, Quaternion.identity ) as ShockWaveBall;
		// The direction is set before Init, which turns the ball to face it.
		ball.dir = mHero.forward;
		ball.Init( mHero, this );
		EFCamera.instance.activeSceneManager.AddLogicObject(ball);


	}

}
