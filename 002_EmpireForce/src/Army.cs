using UnityEngine;
using EmpireForce;

/// <summary>
/// A fighting unit: in a battle scene it seeks a target, walks into range and attacks through its
/// AttackComponent, timed by its AnimControl (or by the attack interval when it has none). Its
/// stats come from the avatar predefined data at its level.
/// </summary>
[RequireComponent(typeof(AttackComponent))]
public class Army : EFAvatar
{
    protected AttackComponent mAttackComponent;
    protected WorseInt mArmorValue = 0;
    protected ArmyType mArmyType = ArmyType.AT_Ground;
    protected EFObject mTarget;
    protected bool mNeedReseek;
    // Damage taken is divided by this (PvP summons of a levelled recall item take less).
    protected float mDamageReduce = 1f;
    protected float mAttackTimer;

    public ArmySource source = ArmySource.Normal;

    public AttackComponent attackComponent
    {
        get { return mAttackComponent; }
    }

    public ArmyType armyType
    {
        get { return mArmyType; }
    }

    public EFObject target
    {
        get { return mTarget; }
    }

    protected override void Awake()
    {
        base.Awake();
        mAttackComponent = GetComponent<AttackComponent>();
        if (mAttackComponent == null)
        {
            mAttackComponent = gameObject.AddComponent<AttackComponent>();
        }
    }

    public override void Init(ObjectData data)
    {
        mAttackComponent.Init(this, AttackComponent.AttackType.Fight, mAnim != null ? mAnim.AttackPoint : transform);
        base.Init(data);

        if (mAnim != null)
        {
            mAnim.attackActionDelegate = new AnimControl.AttackActionDelegate(AttackDelegate);
            mAnim.attackCompleteDelegate = new AnimControl.AttackCompleteDelegate(AttackCompleteDelegate);
            mAnim.LevelChange(mLevel);
        }

        // Units of a fight go looking for a target at once.
        if (mStateMachine is ArmyStateMachine)
        {
            mStateMachine.ChangeState(EFStateID.STATE_Seek);
        }
    }

    protected override EFStateMachine CreateStateMachine()
    {
        if (EFCamera.instance.activeSceneManager is XCHighLimitSceneManger)
        {
            if (this is Hero)
            {
                return new HeroStateMachine(this as Hero);
            }
            return new ArmyStateMachine(this);
        }
        return base.CreateStateMachine();
    }

    protected override void InitWithPredefinedData()
    {
        AvatarBasePredefinedData data = EFUtility.GetAvatarPredefinedData().GetData(objectID);
        if (data == null)
        {
            base.InitWithPredefinedData();
            return;
        }

        mUIYOffset = data.uiYOffset;
        int index = Mathf.Clamp((int)mLevel - 1, 0, data.upgradeData.Length - 1);
        AvatarUpgradePredefinedData up = data.upgradeData[index];

        mTotalHP = (int)up.hitPoints;
        mArmorValue = (int)up.armorValue;
        mMovementSpeed = up.movementSpeed;
        mArmyType = data.armyType;

        mAttackComponent.favoriteTarget = data.favoriteTarget;
        mAttackComponent.targets = data.targets;
        mAttackComponent.damageType = data.damageType;
        mAttackComponent.range = data.attackRange;
        mAttackComponent.areaRange = data.areaAttackRange;
        mAttackComponent.interval = data.attackInterval;
        mAttackComponent.damage = (int)up.attackValue;
        mAttackComponent.damageMax = (int)up.attackValue;
        mAttackComponent.additionalEffect = data.additionalEffect;
        mAttackComponent.shakeCamera = data.shakeCamera;

        if (data.flightHeight > 0f)
        {
            InitHeight(data.flightHeight);
            mThroughWall = true;
        }

        if (mAnim != null)
        {
            mAnim.AttackDelayTime = data.attackTriggerFrame / (float)AnimControl.frameRate;
            mAnim.AttackActionCompleteTime = data.attackInterval;
        }
    }

    /// <summary>
    /// Armor takes its value off each hit (at least 1 gets through); heals (negative damage) pass
    /// whole.
    /// </summary>
    protected override int CalcDamage(AttackMsg msg)
    {
        int damage = msg.damage;
        if (damage <= 0)
        {
            return damage;
        }
        damage = Mathf.RoundToInt((damage - (int)mArmorValue) / mDamageReduce);
        return damage < 1 ? 1 : damage;
    }

    public void DamageReduce(float reduce)
    {
        mDamageReduce = reduce <= 0f ? 1f : reduce;
    }

    /// <summary>
    /// PvP: applies the hero's formation (its PvPFormID) to hit points, attack, speed and range.
    /// </summary>
    public void ArmyReduce()
    {
        HeroData heroData = mData as HeroData;
        PVPForm[] forms = PvPPredefinedData.Instance.pvpForm;
        if (heroData == null || forms == null || forms.Length == 0)
        {
            return;
        }

        int formID = heroData.PvPFormID < forms.Length ? heroData.PvPFormID : 0;
        foreach (FormBinifit benefit in forms[formID].benefits)
        {
            float value = benefit.value;
            switch (benefit.att)
            {
                case EConfig.Attrs.hp:
                    mTotalHP = Mathf.RoundToInt((int)mTotalHP * value);
                    mCurHP = Mathf.RoundToInt((int)mCurHP * value);
                    break;
                case EConfig.Attrs.hit:
                    mAttackComponent.damage = Mathf.RoundToInt(mAttackComponent.damage * value);
                    mAttackComponent.damageMax = Mathf.RoundToInt(mAttackComponent.damageMax * value);
                    break;
                case EConfig.Attrs.speed:
                    mMovementSpeed *= value;
                    break;
                case EConfig.Attrs.attackRange:
                    mAttackComponent.range = mAttackComponent.range * value;
                    break;
            }
        }
    }

    #region States
    public void StateSeek()
    {
        mTarget = EFCamera.instance.activeSceneManager.FindTarget(this);
        mNeedReseek = false;
        if (mTarget == null)
        {
            // Nothing left to fight: stand still.
            mStateMachine.ChangeState(EFStateID.STATE_Idle);
            return;
        }
        mStateMachine.ChangeState(EFStateID.STATE_Move);
    }

    public void StateMove()
    {
        MoveTo(mTarget.GetAttackPosition(this, mMapPos));
    }

    public void UpdateMove()
    {
        if (mTarget == null || mTarget.State == EFStateID.STATE_Destroy)
        {
            mStateMachine.ChangeState(EFStateID.STATE_Seek);
            return;
        }

        Vector3 destination = mTarget.GetAttackPosition(this, mMapPos);
        if (EFUtility.InAttackRange(transform.position, destination, mAttackComponent.range))
        {
            mStateMachine.ChangeState(EFStateID.STATE_Attack);
            return;
        }
        StepMove();
        if (!mHasDestination)
        {
            MoveTo(destination);
        }
    }

    public void StateAttack()
    {
        mAttackComponent.target = mTarget;
        mAttackTimer = 0f;
        if (mAnim != null)
        {
            mAnim.DirectChange(mTarget.transform.position - transform.position);
            mAnim.ActionChange(AnimationType.Attack, false);
        }
    }

    /// <summary>
    /// Without an AnimControl the attack interval times the hits.
    /// </summary>
    public void UpdateAttack()
    {
        if (mTarget == null || mTarget.State == EFStateID.STATE_Destroy)
        {
            mStateMachine.ChangeState(EFStateID.STATE_Seek);
            return;
        }
        if (mAnim != null)
        {
            return;
        }
        mAttackTimer += Time.deltaTime;
        if (mAttackTimer >= mAttackComponent.interval)
        {
            mAttackTimer = 0f;
            AttackDelegate();
            AttackCompleteDelegate();
        }
    }

    protected virtual void AttackDelegate()
    {
        if (mTarget != null && mCurState == EFStateID.STATE_Attack)
        {
            mAttackComponent.Attack(false);
        }
    }

    protected virtual void AttackCompleteDelegate()
    {
        if (mTarget == null || mTarget.State == EFStateID.STATE_Destroy)
        {
            mNeedReseek = true;
        }
        if (mNeedReseek)
        {
            MessageRouter.instance.SendSetStateMessage(EFStateID.STATE_Seek, uID, uID, 0f);
            mNeedReseek = false;
        }
    }

    protected override void OnTargetDestroyed(int targetUID)
    {
        if (mTarget != null && mTarget.uID == targetUID)
        {
            mNeedReseek = true;
        }
    }
    #endregion

    public override void StateDestory(int senderID)
    {
        mTarget = null;
        base.StateDestory(senderID);
    }

    #region FightTips
    protected HeroFightTips mFightTips;

    public void UpdataFightTips(HeroFightTips.FightTipType type, int value)
    {
        if (mFightTips == null)
        {
            mFightTips = gameObject.GetComponent<HeroFightTips>();
            if (mFightTips == null)
            {
                mFightTips = gameObject.AddComponent<HeroFightTips>();
            }
        }
        mFightTips.SetFightTips(type, mUIYOffset, value);
    }

    public void UpdataFightMessage(string message)
    {
        if (mFightTips == null)
        {
            mFightTips = gameObject.GetComponent<HeroFightTips>();
            if (mFightTips == null)
            {
                mFightTips = gameObject.AddComponent<HeroFightTips>();
            }
        }
        mFightTips.SetFightTips(HeroFightTips.FightTipType.message, mUIYOffset, 0, message);
    }
    #endregion

    public override void Clear()
    {
        base.Clear();
        if (mFightTips != null)
        {
            mFightTips.Clear();
        }
    }
}
