/*
 * Projectile spawned by Aurora: it copies the skill's stats once at Init. Each logic tick it then
 * moves in a straight line and damages every attack target in range that it has not yet hit. Once
 * it crosses the map border it removes itself from the logic list and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AuroraBall : SkillUpdater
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

	private Aurora mSkill;

	public override void Init (Hero hero, EFSkill skill)
	{
		mHero = hero;
		mSkill = skill as Aurora;
		mAttackValue = mSkill.attackValue;
		mAttackRange = mSkill.attackRange;
		mSpeed = mSkill.speed;
		mDir = mSkill.dir;
		mAttackedList = new Dictionary<int, int>();
		mEnterBorder = false;
	}

	protected bool mEnterBorder;


	public override void UpdateLogic ()
	{	
		// Leaving the map is handled one tick late: the tick that leaves only sets the flag and
		// deals no damage.
		if(mEnterBorder)
		{
			EFCamera.instance.activeSceneManager.RemoveLogicObject(this);
			Destroy(gameObject);
			return;
		}
		
		transform.position = transform.position + mDir * mSpeed * Time.deltaTime;
		mMapPos = EFUtility.WorldPosToMapPos(transform.position, ObjectType.OT_Building);
		
		if(!XCMapManager.instance.CheckMapBorder(mMapPos))
		{
			mEnterBorder = true;
			return;
		}
		
		List<EFObject> array = EFCamera.instance.activeSceneManager.GetAreaAttackTargetList(mHero, transform.position, mAttackRange);
		foreach(EFObject army in array)
		{
			// Each target uID is hit at most once per ball.
			if(mAttackedList.ContainsKey(army.uID))
			{
				continue;
			}
			MessageRouter.instance.SendAttackMessage(mAttackValue, army.uID, mHero.uID, false, mHero.objectID, 0, 0, 0, false);			
			mAttackedList.Add(army.uID, army.uID);
		}
	}
}
