/*
 * A probability-triggered skill that releases its hits as waves of effects from an
 * EffectNWayMaker. Each Trigger queues mAttackCount hits. UpdateLogic then spends the queue every
 * half second, creating each wave along the hero's rotation.
 */
using EmpireForce;
using UnityEngine;

[RequireComponent (typeof(EffectNWayMaker))]
[RequireComponent(typeof(ProbTrigger))]
public class ThunderBolt : EFSkill
{
	public EffectNWayMaker effectMaker;
	public float songTime;

	[SerializeField]
	protected WorseInt mAttackValue;
	[SerializeField]
	protected WorseInt mAttackCount;
	[SerializeField]
	protected WorseFloat mAttackRange;
	[SerializeField]
	protected WorseFloat mProbability;
	[SerializeField]
	protected float mSpeed;
	protected Vector3 mDir;
	
	protected ProbTrigger mProbTrigger;
	
	public int attackValue
	{
		get{ return mAttackValue; }
	}
	public float attackRange
	{
		get{ return mAttackRange; }
	}
	public float speed
	{
		get{ return mSpeed; }
	}
	public Vector3 dir
	{
		get{ return mDir; }
	}

	WorseInt mleftCount;
	private float time;
	
	protected override void InitWithPredefinedData()
	{		
		IceBallPredefinedData preData = EFUtility.GetSkillPreData().iceBall;
		
		mTriggerTime = preData.triggerTime;
		mSpeed        = preData.speed;
		
		int level = mHero.level - 1;
		IceBallUpgradePredefinedData up = preData.GetUpgradeData( level );
		mAttackRange  = up.attackRange;		
		mProbability = up.probability + level * up.upProbability;
		mAttackCount = up.attackCount;		
		// The skill value is split over the hits with integer division; 100 over 3 hits gives 33
		// each.
		mAttackValue  = (int)mHero.attackComponent.skillValue / mAttackCount;
		
		//PVP模式SkillScale
		if(EFCamera.instance.activeSceneManager is XCPVPSceneManager)
		{
			mAttackValue = (int)(mAttackValue * PvPPredefinedData.Instance.skillAttackReduce);
		}
		
		// The queue starts empty, so no waves fire before the first trigger.
		mleftCount= 0;
	}

	public override void UpdateLogic()
	{
		base.UpdateLogic();

		if(mleftCount>0)
		{
			time+=Time.deltaTime;
			if(time>0.5f)
			{
				// With more than six queued, a wave has five; otherwise it takes all that remain.
				// So 12 queued fires 5, 5, then 2, while exactly 6 fires at once.
				int waveCount = mleftCount;
				if(mleftCount>6)
				{
					waveCount = 5;
				}
				
				effectMaker.CreateWayMotion(mHero,this, mHero.localEulerAngles, waveCount);
				
				mleftCount -= waveCount;
				time=0;
			}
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

		mDir = mHero.forward;
		// Adds rather than replaces, so a trigger during pending waves extends the queue.
		mleftCount+=mAttackCount;
	}

}
