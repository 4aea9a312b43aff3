/*
 * A melee hero that attacks from its animation's attack point and rolls its Tornado skill's
 * trigger before the base attack-complete handling.
 */
using EmpireForce;
using UnityEngine;

[RequireComponent(typeof(Tornado))]
public class Spartacus : Hero
{
	private Tornado mTornado;
	public override void Init( ObjectData data )
	{
		base.Init(data);
		
		mAttackComponent.Init( this, AttackComponent.AttackType.Fight, mAnim.AttackPoint );
		mTornado = mSkill as Tornado;
	}
	
    protected override void AttackCompleteDelegate()
	{
		mTornado.TriggerCheck();
		base.AttackCompleteDelegate();
	}
}
