/*
 * Chain lightning skill: on Trigger a private logic object strikes one target near the hero. Every
 * 0.3 seconds it then jumps to an unstruck target near the last hit, until the level's light count
 * is used up or no target remains. Each hop sends an attack message and spawns a line effect and a
 * hit effect under the skill's transform.
 */
using UnityEngine;
using System.Collections.Generic;
using EmpireForce;

[RequireComponent(typeof(ProbTrigger))]
public class ChainLighting : EFSkill
{	
	#region Input
	public GameObject lightObject;
	public GameObject hitObject;
	#endregion
	
	#region Private
	private WorseInt mLightCount;
	private WorseInt mAttackValue;
	private WorseFloat mProbability;
	private ProbTrigger mProbTrigger;
	#endregion
	
	protected override void InitWithPredefinedData ()
	{
		ChainLightningPredefData data = EFUtility.GetSkillPreData().chainLightning;
		mTriggerTime = data.triggerTime;
		mTotalTime = data.totalTime;
		
		int level = mHero.level - 1;
		ChainLightningUpgradePredefData dataUpgrade = data.GetUpgradeData(level);
		mAttackValue = mHero.attackComponent.skillValue;
		
		mLightCount = dataUpgrade.lightCount;
		mProbability = dataUpgrade.probability + dataUpgrade.upProbability * level;
				
		if (EFCamera.instance.activeSceneManager as XCPVPSceneManager) {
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
		// The existing chain object is reset and reused only when its MangerIndex is -1; otherwise
		// a fresh one is built.
		if (_ch == null || ((ILogicObject)_ch).MangerIndex != -1) {
			_ch = new _ChainLighting(this);
		} else {
			_ch.Reset();
		}
		EFCamera.instance.activeSceneManager.AddLogicObject(_ch);
	}
	
	private _ChainLighting _ch;
	private class _ChainLighting: EmpireForce.AbstractLogicObject {
		
		public _ChainLighting(ChainLighting sk) {
			_sk = sk;
			_filter = new HashSet<int>();
			Reset();
		}
		
		public void Reset() {
			_aCount = _sk.mLightCount;
			_filter.Clear();
			
			_p0 = _sk.mHero.transform.position;
			_p0.y += 1;
			
			// The first strike happens at once, searching a radius of 2 around the hero raised by
			// 1 unit. Later hops search a radius of 5 around the last hit.
			FindNextAndAttack(2);
		}
		
		public override int LogicState {
			get {
				// Reports 0 while strikes remain and 1 once the chain is done.
				return _aCount > 0 ? 0 : 1;
			}
		}
		
		public override void UpdateLogic () {
			if (_aCount == 0) {
				return;
			}
			
			if ((_t -= Time.deltaTime) > 0.0f) {
				return;
			}
			
			FindNextAndAttack(5);
		}
		
		private void FindNextAndAttack(float range) {
			ChainLighting sk = _sk;
			Hero h = sk.mHero;
			List<EFObject> array = EFCamera.instance.activeSceneManager.GetAreaAttackTargetList(h, _p0, range);
			EFObject hitTarget = null;
			// Takes the first usable target in list order, which is not necessarily the nearest.
			// Destroyed targets and targets already struck in this chain are skipped.
			foreach (EFObject army in array) {
				if (army.State == EFStateID.STATE_Destroy) {
					continue;
				}
				int aid = army.uID;
				if (_filter.Contains(aid)) {
					continue;
				}
				hitTarget = army;
				
				MessageRouter.instance.SendAttackMessage(sk.mAttackValue, aid, h.uID, false, h.objectID, 0, 0, 0, false);
				
				_filter.Add(aid);
				
				break;
			}
			
			if (hitTarget == null) {
				_aCount = 0;
				return;
			}
			
			// With a light count of 3, strikes land at about 0, 0.3 and 0.6 seconds, and then
			// _aCount reaches 0.
			_aCount--;

			Vector3 p = hitTarget.transform.position;
			p.y += 1;

			var parent = sk.transform;
			
			LineRenderer lr = ((GameObject)Instantiate(sk.lightObject, Vector3.zero, Quaternion.identity, parent)).GetComponent<LineRenderer>();
			lr.SetPosition(0, _p0);
			lr.SetPosition(1, p);

			Instantiate(sk.hitObject, p, Quaternion.identity, parent);

			_p0 = p;
			_t = 0.3f;
		}
		
		
		private ChainLighting _sk;
		private int _aCount;
		private float _t;
		private Vector3 _p0;
		private HashSet<int> _filter;
		
		
	}
}
