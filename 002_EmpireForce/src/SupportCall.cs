/*
 * A skill holding a serialized interval and a TimeTrigger field; its three overrides do nothing
 * when called.
 */
using UnityEngine;
using EmpireForce;

public class SupportCall : EFSkill
{
	[SerializeField]
	protected float mInterval;	
	protected TimeTrigger mTimeTrigger;	
	
	protected override void InitWithPredefinedData()
	{
		
	}
	
	public override void Init( Hero hero )
	{
		
	}
	
	public override void Trigger()
	{
		
	}
}
