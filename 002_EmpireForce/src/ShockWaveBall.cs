/*
 * A projectile that flies straight and damages each target in range once, then destroys itself
 * after its travel distance.
 */
using EmpireForce;
using UnityEngine;
using System.Collections.Generic;

public class ShockWaveBall : SkillUpdater
{
	ShockWave mSkill;
	Dictionary<int, int> mAttackedList;
    WorseFloat mSpeed;
    WorseFloat mDistance;
    WorseInt mAttackValue;

	WorseFloat mAttackRange;

	float mMoveDis;

	Vector3 mDir;
	public Vector3 dir
	{
		set{ mDir = value; }
	}
	
	public override void Init( Hero hero, EFSkill skill  )
	{
		mHero = hero;
		mMoveDis=0;

		mSkill = skill as ShockWave;
		mSpeed = mSkill.speed;
		mDistance = mSkill.distance;
		mAttackValue = mSkill.attackValue;

		mAttackRange = mSkill.attackRange;
		mAttackedList = new Dictionary<int, int>();

		transform.forward = mDir;
	}

	/// <summary>
	/// The step is added before the distance check. With distance 8 and 1 unit per frame, the ninth
	/// frame reaches 9 and the ball is destroyed before any hit test.
	/// </summary>
	public override void UpdateLogic()
	{
		float moveDis = mSpeed * Time.deltaTime;
		mMoveDis += moveDis;
		transform.position += moveDis * mDir;

		if( mMoveDis > mDistance )
		{
			GameObject.Destroy(gameObject);
			return;
		}

		List<EFObject> list = EFCamera.instance.activeSceneManager.GetAreaAttackTargetList(mHero, transform.position, mAttackRange);		
		foreach( EFObject obj in list )
		{
			// Targets are keyed by uID, so each one is hit at most once per ball.
			if( mAttackedList.ContainsKey(obj.uID) )
			{
				continue;
			}

			MessageRouter.instance.SendAttackMessage(mAttackValue, obj.uID, mHero.uID, false, mHero.objectID);		
			
			mAttackedList.Add(obj.uID, obj.uID ); 
		}
	}

	void OnGizmosDraw()
	{
		Gizmos.DrawSphere(transform.position, mAttackRange);
	}
}
