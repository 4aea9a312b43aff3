/*
 * Hero unit built on Army. InitWithPredefinedData computes base stats from level and star value;
 * Init then layers equipment, suit and star bonuses on top in UpdateEquipment and initializes the
 * skill and recall components. Combat flows through animation callbacks: AttackDelegate rolls
 * crits, AttackCompleteDelegate chooses between seeking and casting, and StateSkill wires
 * SkillDelegate and SkillCompleteDelegate so the skill fires during the animation and the previous
 * state resumes afterwards. Damage taken is mirrored back into HeroData as a share of the
 * unequipped maximum HP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EmpireForce;

[RequireComponent(typeof(EFSkill))]
[RequireComponent (typeof (ReCall))]
public class Hero : Army
{
    public Animator animator;
    public RuntimeAnimatorController groundController;
    public RuntimeAnimatorController flyController;

    // Recall
	public RecallConfig mRecallConfig = null;


    // Skill
    public SkillConfig mSkillConfig = null;

	protected HeroData mHeroData;
	protected EFSkill mSkill;

	/// <summary>
	/// Set by other code to request a skill cast; AttackCompleteDelegate consumes this flag and
	/// clears it after every normal attack.
	/// </summary>
	protected bool mUseSkill = false;
	public bool useSkill
	{
		get { return mUseSkill; }
		set
		{
			mUseSkill = value;
		}
	}

	public HeroData heroData
	{
		get { return mHeroData; }
	}

	public int Armor
	{
		get { return mArmorValue; }
	}

	public float Speed
	{
		get { return mMovementSpeed; }
	}


	public Vector3 forward {
		get {
			// Returns the zero vector when there is no Avatar root; callers such as Aurora use
			// this value as the cast direction.
			if (mAvatarRoot == null) return Vector3.zero;
			return mAvatarRoot.forward;
		}
	}

	public Vector3 localEulerAngles{
		get {
			if (mAvatarRoot == null) return Vector3.zero;
			return mAvatarRoot.localEulerAngles;
		}
	}


	private WorseInt mInitArmorValue = 0;
	private WorseInt mInitDamage = 0;
	private WorseInt mInitDamageMax = 0;
	private WorseInt mInitCurHP = 0;
	private WorseInt mInitTotalHP = 0;

	#region HealFill
	/// <summary>
	/// Backups of HeroData values, taken by HpFillTempStart and written back by HpFillTempEnd.
	/// </summary>
	private WorseInt mCurHPBk = 0;
	private WorseInt mInitSkill = 0;
	

	private WorseInt mInitHitRate = 0;
	private WorseInt mInitDodgeRate = 0;
	private WorseInt mInitCritcalRate = 0;
	private WorseInt mInitCritcalDamage = 0;

	private WorseInt mRecoverStartTimeBK = 0;

	public float GetHpPercent()
	{
		return (float)mCurHP / (float)mTotalHP;
	}
	/// <summary>
	/// Temporarily sets current HP and the stored initial HP values to a fraction of total HP, so
	/// 0.5 of 1200 gives 600. It backs up the persisted hp and recoverStartTime, then reapplies
	/// friend so an enemy health bar is rebuilt from the new values. StateAttacked overwrites the
	/// persisted fields while this is active, and HpFillTempEnd restores them.
	/// </summary>
	public void HpFillTempStart(float percent)
	{
		mCurHP = (int)((int)mTotalHP * percent);
		mInitCurHP = (int)((int)mTotalHP * percent);
		mInitTotalHP = (int)((int)mTotalHP * percent);
		
		mCurHPBk = mHeroData.hp;
		mRecoverStartTimeBK = mHeroData.recoverStartTime;

		friend = mFriend;
	}
	public void HpFillTempEnd()
	{
		mHeroData.recoverStartTime = mRecoverStartTimeBK ;
		mHeroData.hp = mCurHPBk;
	}
	#endregion

	public override bool friend {
		set {
			mFriend = value;
			// Enemies get a health bar built from the initial HP pair and can pass through walls.
			// Friendly heroes pass through walls only in the low-limit scene manager, and this
			// setter never clears the flag.
			if (mFriend == false) {
				if (mHealthBar == null)
				{
					mHealthBar = gameObject.AddComponent<HealthBar>();
				}
				mHealthBar.Init(mUIYOffset,(int)mInitTotalHP, this);
				mHealthBar.UpdateHP((int)mInitCurHP);
				mThroughWall = true;
			} else {
				if (EFCamera.instance.activeSceneManager is XCLowLimitSceneManager) {
					mThroughWall = true;
				}
			}
		}
	}
	
	protected Transform mAvatarRoot;
	
	protected DressSystem mDress;

	private HaloSystem haloSystem;
	
	protected override void Awake ()
	{
		base.Awake();
		
		mAvatarRoot = mRoot.FindChild("Avatar");
        haloSystem = gameObject.GetComponent<HaloSystem>();
		Transform HaloTransfrom = mAvatarRoot.FindChild("Halo");
		if (HaloTransfrom != null) {
			mHalo = HaloTransfrom.GetComponent<ParticleSystem>();
		}

		
		mDress = gameObject.GetComponentInChildren<DressSystem>();

        // Init recall or skill configuration to null
        mRecallConfig = null;
        mSkillConfig = null;
	}



	#region CAMP
	// Shrinks the halo by 1 when shown in the camp UI
	public void PutOnUI() {
		// Halo change
		if (mHalo != null) {
			mHalo.startSize -= 1.0f;
		}
	}
	#endregion
	
	public override void Clear() {
		base.Clear ();
		if (mLevelSprite != null) {
			mLevelSprite.Clear();
		}
	}
	
	#region HeroInitSegment
	private HeroLevel mLevelSprite;
    private ParticleSystem mHalo;
	private float mInitMovementSpeed = 0;
	private float mFlightHeight = 0; // wing height	
	
	protected override void InitWithPredefinedData ()
	{
		HeroBasePredefinedData data = EFUtility.GetHeroPreData().GetData(objectID);
		
		mUIYOffset = data.uiYOffset;
		
		mInitMovementSpeed = data.movementSpeed;
		if (EFCamera.instance.activeSceneManager as XCPVPSceneManager) {
			// PvP scenes scale base movement speed by moveSpeedReduce; equipment speed is added to
			// it later in UpdateEquipment.
			mInitMovementSpeed = data.movementSpeed * PvPPredefinedData.Instance.moveSpeedReduce;
		} else {
			mInitMovementSpeed = data.movementSpeed;
		}
		
		
		
		int maxLevel = EFUtility.GetAvatarPredefinedData().GetMaxLevel(this.objectID);
		// Upgrade rows are looked up by level index (level − 1) and star value; the max-level row
		// is used only for mInitDamageMax.
		HeroUpgradePredefinedData dataUpgrade = data.GetUpgradeData(mLevel - 1, mHeroData.starValue);
		HeroUpgradePredefinedData maxDataUpgrade = data.GetUpgradeData(maxLevel - 1, mHeroData.starValue);


		
		// Each stat is its base plus one increment for every level above 1. For example, hitPoints
		// 1000 and upHitPoints 50 at level 5 give 1000 + 4 × 50 = 1200.
		mInitTotalHP = (int)((int)dataUpgrade.hitPoints + (mLevel - 1) * dataUpgrade.upHitPoints);
		mInitSkill = (int) ((int) dataUpgrade.skillValue + (mLevel - 1) * dataUpgrade.upSkillValue);

		mInitHitRate = (int) ((int) dataUpgrade.hitRate + (mLevel - 1) * dataUpgrade.upHitRate);
		mInitDodgeRate = (int) ((int) dataUpgrade.dodgeRate + (mLevel - 1) * dataUpgrade.upDodgeRate);
		mInitCritcalRate = (int) ((int) dataUpgrade.crtRate + (mLevel - 1) * dataUpgrade.upCrtRate);
		mInitCritcalDamage = (int) ((int) dataUpgrade.crtDPercent + (mLevel - 1) * dataUpgrade.upCrtDPercent);
		
		
		mAttackComponent.favoriteTarget = data.favoriteTarget;
		mAttackComponent.targets = data.targets;
		mAttackComponent.damageType = data.damageType;
		mAttackComponent.range = data.attackRange;
		mAttackComponent.areaRange = data.areaAttackRange;
		mAttackComponent.interval = data.attackInterval;
		mInitDamage = (int)((int)dataUpgrade.attackValue + (mLevel - 1) * dataUpgrade.upAttackValue);
		mInitDamageMax = (int) ((int) maxDataUpgrade.attackValue + (maxLevel - 1) * maxDataUpgrade.upAttackValue);
		mAttackComponent.additionalEffect = data.additionalEffect;
		mAttackComponent.shakeCamera = data.shakeCamera;
		
		mArmyType = data.armyType; 
		mInitArmorValue = (int)((int)dataUpgrade.armorValue + (mLevel - 1) * dataUpgrade.upArmorValue);
		
		mFlightHeight = data.flightHeight;
		if (mAnim != null) {
			mAnim.AttackDelayTime = data.attackTriggerTime;
			mAnim.AttackActionCompleteTime = data.attackInterval;
		}
		
		// These pre-equipment rates are overwritten by UpdateEquipment, which adds the equipment
		// bonuses.
		mAttackComponent.hitRate = mInitHitRate;
		mAttackComponent.dodgeRate = mInitDodgeRate;
		mAttackComponent.crtRate = mInitCritcalRate;
		mAttackComponent.crtDamagePercent = mInitCritcalDamage;
		
	}


	
	public override void Init (ObjectData data) {

		mHeroData = (data as HeroData);
		// mInitCurHP is read from the saved hp before base.Init, so that UpdateEquipment can
		// rescale it to the equipped maximum.
		mInitCurHP = mHeroData.hp;
		
		base.Init(data);

		UpdateLevel();

		UpdateEquipment();
		
		// The skill is initialized after UpdateEquipment, so skillValue already includes equipment
		// bonuses when a skill such as Aurora reads it.
		mSkill = GetComponent<EFSkill>();
		mSkill.Init(this);


        // Init recall
        mRecall = this.GetComponent<ReCall>();
        mRecall.Init(this);
	}
	
	protected override void AttackDelegate()
	{
		if(mTarget != null)
		{
			// In STATE_Ice or STATE_HitFly the hit is skipped and the hero goes idle.
			if(mCurState != EFStateID.STATE_Ice && mCurState != EFStateID.STATE_HitFly)
			{
				bool isCritcal = CheckIsCrt();
				mAttackComponent.Attack(isCritcal);
				
				XCMusicManager.instance.PlayFightHitSE(objectID);
			}
			else
			{
				mAnim.ActionChange(AnimationType.Idle,false);
			}
		}
	}
	
	public void UpdateLevel()
	{
		// The level label is shown only outside PvP; the HeroLevel component is added once and
		// then reused.
		if (!(EFCamera.instance.activeSceneManager as XCPVPSceneManager)) {
			if(mLevelSprite == null)
			{
				mLevelSprite = gameObject.AddComponent<HeroLevel>();
			}
			mLevelSprite.Init(mUIYOffset, mHeroData.level.ToString());
		}

	}
	
	public void UpdateEquipment()
	{
		float value = 0.0f;
		WorseInt defense = 0;
		WorseInt attack = 0;
		WorseInt hp = 0;
		float speed = 0;
		WorseInt skill = 0;
		WorseInt hit_rate = 0;
		WorseInt dodge_rate = 0;
		WorseInt critcal_rate = 0;
		WorseInt critcal_damage = 0;
		
		mRecallConfig = null;
        mSkillConfig = null;
		// The name stays empty when no equipped item has position 3; if several do, the last one
		// wins.
		string weaponName = string.Empty;
		if (GameSettingAssets.Instance.hasItemSystem)
		{
			List<EmpireForce.Item.Benefit> benefitList = new List<EmpireForce.Item.Benefit>();
			foreach (EmpireForce.Item item in mHeroData.equipment_list)
			{
				if (item == null) continue;
				if(item.position == 3) {
					weaponName = item.ItCf.sprite;
				}
				// Recall and skill items only set their configs; their Benefits are never added to
				// the stat totals.
				if (item.ItCf is RecallConfig) {
					mRecallConfig = (item.ItCf as RecallConfig);
					mRecallConfig.itemLevel = item.level;
				} else if (item.ItCf is SkillConfig) {
					mSkillConfig = (item.ItCf as SkillConfig);
				} else {
					benefitList.AddRange(item.Benefits);
				}
			}
			
			benefitList.AddRange(XCItemDataManager.Instance.GetSuitBenefitConfig(mHeroData.equipment_list));
			benefitList.AddRange(EFUtility.GetHeroStarBenefit(mHeroData.starValue));
			foreach (EmpireForce.Item.Benefit benefit in benefitList)
			{
				// Each benefit adds val + enhanceVal. Every stat except speed is truncated to int
				// per benefit, and attributes not listed in the switch are ignored.
				value = benefit.val + benefit.enhanceVal;
				switch (benefit.att)
				{
				case EConfig.Attrs.defense:
					defense += (int)value;
					break;
				case EConfig.Attrs.hit:
					attack += (int)value;
					break;
				case EConfig.Attrs.hp:
					hp += (int)value;
					break;
				case EConfig.Attrs.speed:
					speed += value;
					break;
				case EConfig.Attrs.skill:
					skill += (int)value;
					break;
				case EConfig.Attrs.hit_rate:
					hit_rate += (int)value;
					break;
				case EConfig.Attrs.dodge_rate:
					dodge_rate += (int)value;
					break;
				case EConfig.Attrs.critcal_rate:
					critcal_rate += (int)value;
					break;
				case EConfig.Attrs.critcal_damage:
					critcal_damage += (int)value;
					break;
				}
			}
			
			
			if (mDress != null) {
				mDress.UpdateDress(mHeroData.equipment_list,false);
			}
		}
		
		mArmorValue = (int) ((int) mInitArmorValue + defense);
		mAttackComponent.damage = (int) ((int) mInitDamage + attack);
		mAttackComponent.damageMax = (int) ((int) mInitDamageMax + attack);
		mTotalHP = (int) ((int) mInitTotalHP + hp);
		// Current HP keeps its ratio to the new maximum, so 500 of 1000 with +200 HP from gear
		// becomes 600 of 1200.
		mCurHP = Mathf.RoundToInt(((int)mInitCurHP * 1.0f) / ((int)mInitTotalHP * 1.0f) * (int) mTotalHP);
		mMovementSpeed = mInitMovementSpeed + speed;
		
		mAttackComponent.skillValue = (int) ((int) mInitSkill + (int) skill);
		mAttackComponent.hitRate = (int) ((int) mInitHitRate + (int) hit_rate);
		mAttackComponent.dodgeRate = (int) ((int) mInitDodgeRate + (int) dodge_rate);
		mAttackComponent.crtRate = (int) ((int) mInitCritcalRate + (int) critcal_rate);
		mAttackComponent.crtDamagePercent = (int) ((int) mInitCritcalDamage + (int) critcal_damage);
		
		if(mHealthBar != null)
		{
			mHealthBar.Init(mUIYOffset,(int)mTotalHP, this);	
		}
		
		if(haloSystem != null)
		{
			haloSystem.InitHalo(mHeroData.equipment_list);
		}
		
		if (mAnim != null)
			mAnim.SetWeapon(weaponName);
		
		// PvP reductions are applied only after all equipment totals are set.
		if ((EFCamera.instance.activeSceneManager as XCPVPSceneManager)) {
			ArmyReduce();
		}
		
	}
	#endregion
	
	#region Fly
	public void UpdateWing(bool equip) {
		UpdateWing(equip, mFlightHeight);
	}

	/// <summary>
	/// Equipping switches to the flying controller at the given height; unequipping returns to the
	/// ground controller at height 0.
	/// </summary>
	public void UpdateWing(bool equip, float height) {
		float initHeight = 0;
		if (equip) {
			initHeight = height;
			animator.runtimeAnimatorController = flyController;
		} else {
			animator.runtimeAnimatorController = groundController;
		}
		InitHeight (initHeight);
	}
	#endregion
	
	//SKILL MECHANISM SEGMENT
	#region SKILL_SEG
	

    // Recall
    public ReCall mRecall;

	[NonSerialized]
	public EFObjectID PvPArmyID;   
	[NonSerialized]
	public int PVPStartPos;
	[NonSerialized]
	public Hero targetHero;
	
	public override void UpdateLogic ()
	{
		// The skill's own logic runs every tick, after the base unit logic.
		base.UpdateLogic();
		mSkill.UpdateLogic();
	}
	
	protected override void AttackCompleteDelegate ()
	{
		// An out-of-range target forces a reseek, and a pending skill request then sends the skill
		// state right after. Both flags are cleared in every case.
		Vector3 destination = mTarget.GetAttackPosition(this, MapPos.Null);
		if(!mNeedReseek && !EFUtility.InAttackRange(transform.position, destination, mAttackComponent.range))
		{
			mNeedReseek = true;
		}
		
		if(mNeedReseek)
		{
			MessageRouter.instance.SendSetStateMessage(EFStateID.STATE_Seek, uID, uID, 0f);
		}
		
		if(mUseSkill)
		{
			MessageRouter.instance.SendSetStateMessage(EFStateID.STATE_Skill, uID, uID, 0f);
		}
		mNeedReseek = false;
		mUseSkill = false;
	}
	
	public void TrigSkill()
	{
		MessageRouter.instance.SendSetStateMessage(EFStateID.STATE_Skill, uID, uID, 0f);
	}
	
	public override void StateIdle()
	{
		if(mAnim != null)
		{
			mAnim.ActionChange(AnimationType.Idle, false);
		}

		if (EFCamera.instance.activeSceneManager as XCLowLimitSceneManager) {
			// In the low-limit scene manager, an idle hero schedules its next state change after a
			// random integer wait; Random.Range with ints excludes the maximum.
			int waitTime = UnityEngine.Random.Range(mIdleTimeMin, mIdleTimeMax);
			MessageRouter.instance.SendMessage(EFMessageID.MSG_ChangeState, uID, uID, waitTime);
		}
	}
	
	public override void StateAttacked(AttackMsg msg)
	{
		if (CheckIsHit(msg)) {
			base.StateAttacked (msg);
			if (!(EFCamera.instance.activeSceneManager as XCReplaySceneManager)) {
                // Outside replays, the persisted hp is stored on the unequipped scale: 600 of 1200
                // is 50%, saved as 500 of an initial 1000. The server time is stamped as the
                // recovery start.
                float percent = (float)(int)mCurHP / (int)mTotalHP;
				mHeroData.hp = Mathf.RoundToInt((int)mInitTotalHP * percent);
				mHeroData.recoverStartTime = (WorseInt)(int)EFGlobal.ServerTimeStamp;
				mHeroData.IsDirty = true;
			}
		} else {
			// A miss clears the level label and shows a miss tip, and no damage is applied.
			if (mLevelSprite != null) {
				mLevelSprite.Clear();
			}
			UpdataFightTips(HeroFightTips.FightTipType.miss,0);
		}
	}
	
	private bool CheckIsHit(AttackMsg msg) {
		// With this toggle, a zero hit rate counts as 100, so the dodge roll still applies.
		if (GameSettingAssets.Instance.HasToggle(GameSettingAssets.ToggleConfig.TType.HasBuildDodge) && msg.hitRate == 0) {
			msg.hitRate = 100;
		}
		if (msg.hitRate == 0 || mAttackComponent.dodgeRate == 0) {
			return true;
		}
		
		// Hit chance is hitRate's share of hitRate + dodgeRate in whole percent, so 60 against 40
		// gives 60. The attack hits when the roll is at most that value.
		int hitPercent = (int)msg.hitRate * 100 / ((int)msg.hitRate + (int)mAttackComponent.dodgeRate);
		int percent = RandomManager.instance.Get(uID).Rand(0,100);
		if (percent <= hitPercent) {
			return true;
		}
		return false;
	}
	
	private bool CheckIsCrt() {
		// A zero crit rate never crits; otherwise a roll of at most crtRate counts as critical.
		if (mAttackComponent.crtRate == 0) {
			return false;
		}
		
		int critPercent = mAttackComponent.crtRate;
		int percent = RandomManager.instance.Get(uID).Rand(0,100);
		if (percent <= critPercent) {
			return true;
		}
		return false;
	}
	
	public override void StateDestory (int senderID)
	{
		base.StateDestory (senderID);
		if (mLevelSprite != null) {
			mLevelSprite.Clear();
		}


        mRecall.Close();
	}
	
	
	public virtual void StateSkill()
	{
		if(mAnim != null)
		{
			if (EFCamera.instance.activeSceneManager as XCPVPSceneManager) {
				HeroBasePredefinedData data = EFUtility.GetHeroPreData().GetData(objectID);
				// In PvP the localized skill name, keyed by HM_ plus the skill ID, is shown as a
				// fight message.
				UpdataFightMessage(COCLocalization.L.GetString("HM_"+ data.skillID.ToString()));
			}
			// The skill's triggerTime and totalTime drive the skill animation's delay and
			// completion times.
			mAnim.AttackSDelayTime = mSkill.triggerTime;
			mAnim.AttackSCompleteTime = mSkill.totalTime;
			mAnim.ActionChange(AnimationType.SAttack,false);
			// The callbacks are attached only once and reused for later casts.
			if (mAnim.s_attackActionDelegate == null){
				mAnim.s_attackActionDelegate = 
					new AnimControl.S_AttackActionDelegate(SkillDelegate);
			}
			if (mAnim.s_attackAllCompleteDelegate == null){
				mAnim.s_attackAllCompleteDelegate = 
					new AnimControl.S_AttackAllCompleteDelegate(SkillCompleteDelegate);
			}
			
			XCMusicManager.instance.PlaySillSE(objectID);
		}
	}
	
	
	protected virtual void SkillDelegate()
	{
		mSkill.Trigger();
	}
	
	protected virtual void SkillCompleteDelegate()
	{
		if(mNeedReseek)
		{
			MessageRouter.instance.SendSetStateMessage(EFStateID.STATE_Seek, uID, uID ,0f);
			mNeedReseek = false;
			
		}
		else
		{
			Vector3 destination = mTarget != null ? mTarget.GetAttackPosition(this, MapPos.Null) : Vector3.zero;
			// Without a pending reseek, the hero seeks again only if it was attacking a live
			// target that is now out of range. Otherwise it returns to its previous state.
			if(mLastState == EFStateID.STATE_Attack && mTarget != null &&
			   !EFUtility.InAttackRange(transform.position, destination, mAttackComponent.range) &&
			   mTarget.State != EFStateID.STATE_Destroy)
			{
				MessageRouter.instance.SendSetStateMessage(EFStateID.STATE_Seek, uID, uID, 0f);
			}
			else
			{
				MessageRouter.instance.SendSetStateMessage(mLastState, uID, uID, 0f);
			}
		}
		
		// The skill is reset after every cast, whichever state follows.
		mSkill.Reset();
	}
	#endregion
	
}
