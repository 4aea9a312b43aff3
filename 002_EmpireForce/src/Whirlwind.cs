/*
 * A skill that requires a ProbTrigger and exposes its serialized attack value, range and
 * probability read-only; its initialization, trigger check and trigger methods do nothing when
 * called.
 */
using EmpireForce;
using UnityEngine;

[RequireComponent(typeof(ProbTrigger))]
public class Whirlwind : EFSkill
{
	[SerializeField]
	protected WorseInt mAttackValue;
	[SerializeField]
	protected WorseFloat mAttackRange;
	[SerializeField]
	protected WorseFloat mProbability;

	protected ProbTrigger mProbTrigger;

	public int attackValue
	{
		get{ return mAttackValue; }
	}
	public float attackRange
	{
		get{ return mAttackRange; }
	}

	public float probability
	{
		get{ return mProbability; }
	}

	protected override void InitWithPredefinedData()
	{

	}

	public override void Init( Hero hero )
	{

	}

	public void TriggerCheck()
	{

	}

	public override void Trigger()
	{		

	}

}
