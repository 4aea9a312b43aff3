/*
 * Aurora skill: computes its damage, speed, range and trigger chance from predefined data and the
 * hero's level, and passes the chance to its ProbTrigger. On Trigger it spawns an AuroraBall,
 * which reads these values back through the public getters, and registers the ball with the active
 * scene manager's logic loop.
 */
using UnityEngine;

[RequireComponent(typeof(ProbTrigger))]
public class Aurora : EFSkill
{	
	#region Input
	public AuroraBall ballPrefab;

	[SerializeField]
	protected WorseInt mAttackValue;
	[SerializeField]
	protected WorseFloat mAttackRange;
	[SerializeField]
	protected WorseFloat mProbability;
	[SerializeField]
	protected WorseFloat mSpeed;
	protected Vector3 mDir;
	
	public int attackValue { get { return mAttackValue; } }
	public float attackRange { get { return mAttackRange; } }
	public float speed { get { return mSpeed; } }
	public Vector3 dir { get { return mDir; } }
	#endregion
	
	protected ProbTrigger mProbTrigger;
	
	private AuroraBall ball;

	protected override void InitWithPredefinedData ()
	{
		AuroraPredefinedData data = EFUtility.GetSkillPreData().aurora;

		mTriggerTime = data.triggerTime;
		mSpeed = data.speed;
		
		int level = mHero.level - 1;
		AuroraUpgradePredefinedData dataUpgrade = data.GetUpgradeData(level);
		
		mAttackValue = mHero.attackComponent.skillValue;
		
		
		mAttackRange = dataUpgrade.attackRange;
		// Chance grows linearly with the level index. For example, probability 0.1 and
		// upProbability 0.05 at hero level 3 (index 2) give 0.1 + 2 × 0.05 = 0.2.
		mProbability = dataUpgrade.probability + level * dataUpgrade.upProbability;
		if (EFCamera.instance.activeSceneManager as XCPVPSceneManager) {
			// In PvP scenes the attack is scaled and then truncated, so 100 × 0.8 becomes 80.
			mAttackValue = (int)((int)mAttackValue * PvPPredefinedData.Instance.skillAttackReduce);
		} 
	}
	
	public override void Init (Hero hero)
	{
		base.Init (hero);
		mProbTrigger = mTrigger as ProbTrigger;
		if(mProbTrigger != null)
		{
			mProbTrigger.probablility = mProbability;
		}
	}
	
	public void TriggerCheck()
	{
		mProbTrigger.TriggerCheck();
	}
	
	public override void Trigger ()
	{	
		base.Trigger ();
		// The direction is captured at cast time, so the ball keeps flying straight even if the
		// hero turns afterwards.
		mDir = mHero.forward;
		if(ball != null)
		{
			Destroy(ball.gameObject);
		}
		
		ball = Instantiate (ballPrefab, transform.position, Quaternion.identity) as AuroraBall;
		ball.Init(mHero, this);
		
		EFCamera.instance.activeSceneManager.AddLogicObject(ball);
	}
}
