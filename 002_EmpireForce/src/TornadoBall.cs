/*
 * A skill object that spirals outward around its hero, damaging each target in range once. After a
 * short wind-up it turns at 2.5 radians per second, with a radius that grows 0.8 per radian swept,
 * centered on the hero's current position. It ends once the swept angle exceeds the skill's attack
 * distance or it leaves the map border.
 */
using EmpireForce;
using UnityEngine;
using System.Collections.Generic;

public class TornadoBall : SkillUpdater
{
	[SerializeField]
	protected WorseInt mAttackValue;
	[SerializeField]
	protected WorseFloat mAttackRange;
	[SerializeField]
	protected WorseFloat mAttackDistance;
	[SerializeField]
	protected WorseFloat mSpeed;
	[SerializeField]
	protected Vector3 mDir;

	protected Dictionary<int, int> mAttackedList;
	protected MapPos mMapPos;
	
	private Tornado mSkill;
	
	protected bool mEnterBorder;

	private float time;
	public float singTime = 0.3f;

	private float rotateAngle;
	private float startAngle;
	public Hero hero
	{
		get{ return mHero; }
	}
	
	public override void Init( Hero hero, EFSkill skill  )
	{
		mHero = hero;
		
		mSkill = skill as Tornado;
		mAttackValue = mSkill.attackValue;
		mAttackRange = mSkill.attackRange;
		mAttackDistance = mSkill.attackDistance;
		mSpeed = mSkill.speed;
		mDir = mSkill.dir;
		
		mAttackedList = new Dictionary<int, int>();
		
		mEnterBorder = false;

		time = 0;
		// The spiral starts from the model's yaw, converted to radians, so with sin for x and cos
		// for z it begins along the model's facing.
		startAngle = mHero.gameObject.GetComponentInChildren<AnimControl>().transform.eulerAngles.y*Mathf.Deg2Rad;
		rotateAngle = startAngle;
	}
	
	public override void UpdateLogic()
	{
		// With attack distance 5, the sweep lasts 2 seconds after the 0.3 second wind-up and ends
		// at radius 4.
		if( mEnterBorder || rotateAngle > startAngle + mAttackDistance)
		{
			EFCamera.instance.activeSceneManager.RemoveLogicObject(this);
			GameObject.Destroy(gameObject);
			return;			
		}
		
		//ActionTime
		time += Time.deltaTime;
		if(time<singTime)
		{
			return;
		}
			
		rotateAngle += Time.deltaTime * 2.5f;
		Vector3 nextPos = new Vector3();
		nextPos.x = 0.8f*(rotateAngle-startAngle)*Mathf.Sin(rotateAngle);
		nextPos.z = 0.8f*(rotateAngle-startAngle)*Mathf.Cos(rotateAngle);
		nextPos.y = 0;

		transform.position = mHero.transform.position + nextPos;
		
		mMapPos = EFUtility.WorldPosToMapPos( transform.position, ObjectType.OT_Building );
		
		if( !XCMapManager.instance.CheckMapBorder( mMapPos ) )
		{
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
