/*
 * Hero variant whose skill is Aurora: every completed normal attack first rolls the Aurora
 * trigger, then runs the usual seek and skill handling.
 */
using UnityEngine;

[RequireComponent(typeof(Aurora))]
public class Panda : Hero
{	
	private Aurora mAurora;

	public override void Init (ObjectData data)
	{
		base.Init (data);
		
		mAttackComponent.Init(this, AttackComponent.AttackType.Fight, mAnim.AttackPoint);
		mAurora = mSkill as Aurora;
	}

	protected override void AttackCompleteDelegate ()
	{
		mAurora.TriggerCheck();
		
		base.AttackCompleteDelegate ();
	}

}
