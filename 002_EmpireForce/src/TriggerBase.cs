/*
 * Base for skill triggers; Init must bind the skill before Trigger, which confirms the trigger on
 * that skill.
 */
using EmpireForce;
using UnityEngine;

public abstract class TriggerBase : MonoBehaviour
{
	protected EFSkill mSkill;
	
	public void Init( EFSkill skill )
	{
		mSkill = skill;
	}
	
	public virtual void Reset(){}
	
	public virtual void UpdateLogic(){}
	
	protected void Trigger()
	{
		mSkill.ConfirmTrigger();
	}
}
