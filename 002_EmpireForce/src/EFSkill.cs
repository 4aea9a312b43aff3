using UnityEngine;

/// <summary>
/// A hero's skill. Init takes the hero, finds the skill's trigger (TriggerBase on the same object)
/// and reads the predefined data. When the trigger fires (ConfirmTrigger) the hero queues the
/// skill; the hero's skill animation calls Trigger at mTriggerTime and Reset once it has ended
/// (mTotalTime).
/// </summary>
public class EFSkill : MonoBehaviour
{
    protected Hero mHero;
    protected TriggerBase mTrigger;
    protected WorseFloat mTriggerTime = 0f;
    protected WorseFloat mTotalTime = 1f;

    // The area a worn skill item of type Cure (the hero's SkillConfig) lays down, and the time since
    // the last one.
    public CureAvater curePrefab;
    protected float mCureTime;

    public float triggerTime
    {
        get { return mTriggerTime; }
    }

    public float totalTime
    {
        get { return mTotalTime; }
    }

    public virtual void Init(Hero hero)
    {
        mHero = hero;
        mTrigger = GetComponent<TriggerBase>();
        if (mTrigger != null)
        {
            mTrigger.Init(this);
            // A chance trigger rolls on the hero's own random stream, so replays roll the same.
            ProbTrigger prob = mTrigger as ProbTrigger;
            if (prob != null)
            {
                prob.uID = hero.uID;
            }
        }
        InitWithPredefinedData();
        // The skill animation cannot end before the skill's hit.
        if ((float)mTotalTime < (float)mTriggerTime)
        {
            mTotalTime = (float)mTriggerTime;
        }
    }

    /// <summary>
    /// Reads trigger time, total time and the effect values at the hero's level.
    /// </summary>
    protected virtual void InitWithPredefinedData()
    {
        HeroBasePredefinedData data = EFUtility.GetHeroPreData().GetData(mHero.objectID);
        if (data != null)
        {
            mTotalTime = (float)data.attackInterval;
        }
    }

    /// <summary>
    /// Steps the trigger (a time trigger counts here).
    /// </summary>
    public virtual void UpdateLogic()
    {
        if (mTrigger != null && mHero != null && mHero.State != EFStateID.STATE_Destroy)
        {
            mTrigger.UpdateLogic();
        }
        UpdateCure();
    }

    /// <summary>
    /// A hero of the player wearing a Cure skill item heals the player's side around him: every
    /// TriggerTime seconds (a timed Cure) the area comes where he stands, at the item's level, and
    /// heals for its time.
    /// </summary>
    void UpdateCure()
    {
        CurePredefinedData cure = mHero != null && mHero.mSkillConfig != null ? mHero.mSkillConfig.cure : null;
        if (cure == null || cure.SkillType != EConfig.SkillType.Cure || cure.TrigType != EConfig.SkillTrigType.Time
            || !mHero.friend || mHero.State == EFStateID.STATE_Destroy)
        {
            return;
        }
        mCureTime += Time.deltaTime;
        if (mCureTime <= (float)cure.TriggerTime)
        {
            return;
        }
        mCureTime = 0f;
        int level = 0;
        foreach (EmpireForce.Item item in mHero.heroData.equipment_list)
        {
            if (item != null && item.ItCf == mHero.mSkillConfig)
            {
                level = item.level;
            }
        }
        CureAvater area = (CureAvater)Instantiate(curePrefab, mHero.transform.position, Quaternion.identity);
        area.Init(cure, level);
    }

    /// <summary>
    /// The trigger fired: the hero casts the skill after its current attack.
    /// </summary>
    public void ConfirmTrigger()
    {
        if (mHero == null || mHero.State == EFStateID.STATE_Destroy)
        {
            return;
        }
        // A hero with no target has nothing to cast at: the trigger starts over.
        if (mHero.target == null)
        {
            Reset();
            return;
        }
        if (mHero.State == EFStateID.STATE_Attack)
        {
            mHero.useSkill = true;
        }
        else
        {
            mHero.TrigSkill();
        }
    }

    /// <summary>
    /// The skill's hit moment. Subclasses add the effect after this; it turns the hero toward its
    /// target so the effect leaves in the hero's facing.
    /// </summary>
    public virtual void Trigger()
    {
        EFObject target = mHero.target;
        if (target != null && mHero.anim != null)
        {
            mHero.anim.DirectChange(target.transform.position - mHero.transform.position);
        }
        // In a hero fight the skill's hit shows its cut-in.
        if (EFCamera.instance.activeSceneManager is XCPVPSceneManager)
        {
            CutScreenUI cut = XCGameManager.instance.cutScreenUI;
            cut.gameObject.SetActive(true);
            cut.InitSkillCutIn(mHero.objectID, mHero.friend, EFUtility.GetHeroPreData().GetData(mHero.objectID).skillID, mHero.transform.position);
        }
    }

    /// <summary>
    /// The skill animation is over: the trigger may fire again.
    /// </summary>
    public virtual void Reset()
    {
        if (mTrigger != null)
        {
            mTrigger.Reset();
        }
    }
}
