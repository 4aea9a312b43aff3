/*
 * A projectile that moves straight along its initial facing at the ThunderBolt's speed, damaging
 * each target in range once, until it leaves the map border.
 */
using EmpireForce;
using UnityEngine;
using System.Collections.Generic;

public class ThunderBall : SkillUpdater
{
	[SerializeField]
	protected WorseInt mAttackValue;
	[SerializeField]
	protected WorseFloat mAttackRange;
	[SerializeField]
	protected WorseFloat mSpeed;
	[SerializeField]
	protected Vector3 mDir;
	
	protected Dictionary<int, int> mAttackedList;
	protected MapPos mMapPos;
	
	private ThunderBolt mSkill;
	
	protected bool mEnterBorder;
	
	public Hero hero
	{
		get{ return mHero; }
	}
	
	public override void Init( Hero hero, EFSkill skill  )
	{
		mHero = hero;
		
		mSkill = skill as ThunderBolt;
		mAttackValue = mSkill.attackValue;
		mAttackRange = mSkill.attackRange;
		mSpeed = mSkill.speed;
		// The direction is captured once from the spawn facing, so later rotation of the object
		// does not steer it.
		mDir = transform.forward;
		
		mAttackedList = new Dictionary<int, int>();
		
		mEnterBorder = false;
	}
	
	public override void UpdateLogic()
	{
		if( mEnterBorder )
		{
			EFCamera.instance.activeSceneManager.RemoveLogicObject(this);
			GameObject.Destroy(gameObject);
			return;			
		}
		
		transform.position += mDir * mSpeed * Time.deltaTime;
		
		// The position is checked against the map border in building grid coordinates.
		mMapPos = EFUtility.WorldPosToMapPos( transform.position, ObjectType.OT_Building );
		
		if( !XCMapManager.instance.CheckMapBorder( mMapPos ) )
		{
			// Removal waits for the next update, so no hits are dealt on the frame the ball leaves
			// the border. At that point the ball is also unregistered from the scene's logic
			// objects.
			mEnterBorder = true;
			return;
		}
		
		List<EFObject> list = EFCamera.instance.activeSceneManager.GetAreaAttackTargetList(mHero, transform.position, mAttackRange);		
		foreach( EFObject obj in list )
		{
			if( mAttackedList.ContainsKey(obj.uID) )
			{
				continue;
			}
			
			MessageRouter.instance.SendAttackMessage(mAttackValue, obj.uID, mHero.uID, false, mHero.objectID);		
			
			mAttackedList.Add(obj.uID, obj.uID ); 
		}
	}
}
