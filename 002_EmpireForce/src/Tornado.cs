/*
 * A probability-triggered skill that spawns a TornadoBall spiraling out around the hero on each
 * successful roll. InitWithPredefinedData loads speed, range, the level-scaled chance and a
 * distance that the ball uses as its swept angle, with damage taken from the hero's skill value
 * and reduced in PVP. Init hands the chance to the ProbTrigger.
 */
using EmpireForce;
using UnityEngine;

[RequireComponent(typeof(ProbTrigger))]
public class Tornado : EFSkill
{
	public TornadoBall ballPrefab;
	
	
	[SerializeField]
	protected WorseInt mAttackValue;
	[SerializeField]
	protected WorseFloat mAttackRange;
	[SerializeField]
	protected WorseFloat mAttackDistance;
	[SerializeField]
	protected WorseFloat mProbability;
	[SerializeField]
	protected WorseFloat mSpeed;
	
	protected Vector3 mDir;
	
	protected ProbTrigger mProbTrigger;
	
	private TornadoBall mLastBall;
	
	public int attackValue
	{
		get{ return mAttackValue; }
	}
	public float attackRange
	{
		get{ return mAttackRange; }
	}
	public float attackDistance
	{
		get{ return mAttackDistance; }
	}
	public float speed
	{
		get{ return mSpeed; }
	}
	public Vector3 dir
	{
		get{ return mDir; }
	}
	
	protected override void InitWithPredefinedData()
	{
		TornadoPredefinedData preData = EFUtility.GetSkillPreData().tornado;
		
		mTriggerTime = preData.triggerTime;
		mSpeed        = preData.speed;
		
		int level = mHero.level - 1;
		TornadoUpgradePredefinedData up = preData.GetUpgradeData( level );
		mAttackValue = mHero.attackComponent.skillValue;
		mAttackRange  = up.attackRange;
		mAttackDistance = up.attackDistance;		
		// A level 1 hero passes 0 and gets the base probability alone.
		mProbability = up.probability + level * up.upProbability;
		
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
		
		// mDir is set before spawning because the ball copies it during Init.
		mDir = mHero.forward;
		
		TornadoBall ball = Instantiate( ballPrefab, transform.position, Quaternion.identity ) as TornadoBall;
		ball.Init( mHero, this );
		EFCamera.instance.activeSceneManager.AddLogicObject(ball);
		mLastBall = ball;
	}
	
}
