/*
 * Turns a building's level row from the building predefined data into its footprint, hit points
 * and, when the row's attack value is positive, an AttackComponent. InitWithPredefinedData runs
 * again after each upgrade, so the component is created once and later only retuned. On each logic
 * tick in the high-limit scene, a defence building keeps its target while that target lives and
 * stays in range; otherwise it asks the active scene manager for a new one. With a TowerAnim, the
 * animation times the shots through TowerAttack and TowerAttackComplete; without one, a timer
 * fires at the component's interval.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building of a city. It covers width x width cells of the building grid from its left-top
/// cell; its hit points and, for defence buildings, its attack come from the building predefined
/// data at its level. A defence building shoots the nearest enemy unit in range, timed by its
/// TowerAnim when it has one.
/// </summary>
public class EFBuilding : EFObject
{
    /// <summary>
    /// Side length, in building cells, of the square footprint; it stays 1 unless the predefined
    /// data gives a positive width.
    /// </summary>
    protected int mWidth = 1;
    protected AttackComponent mAttackComponent;
    protected TowerAnim mTowerAnim;
    protected StorageAnim mStorageAnim;
    protected EFAvatar mTarget;
    /// <summary>
    /// Seconds since the last shot; only buildings without a TowerAnim use it.
    /// </summary>
    protected float mAttackTimer;
    protected BuildingBasePredefinedData mPreData;

    public int width
    {
        get { return mWidth; }
    }

    public bool isDefence
    {
        // True once some level's row has had a positive attack value; a later row with no attack
        // does not remove the component.
        get { return mAttackComponent != null; }
    }

    public bool isWall
    {
        get { return mObjectID == EFObjectID.BID_Wall; }
    }

    public AttackComponent attackComponent
    {
        get { return mAttackComponent; }
    }

    protected override void Awake()
    {
        base.Awake();
        mTowerAnim = GetComponentInChildren<TowerAnim>();
        mStorageAnim = GetComponentInChildren<StorageAnim>();
    }

    protected override void InitWithPredefinedData()
    {
        mPreData = EFUtility.GetBuildingPredefinedData().GetData(mObjectID);
        // Without a level table the base initialisation applies, and the width stays as it was.
        if (mPreData == null || mPreData.upgradeData == null || mPreData.upgradeData.Length == 0)
        {
            base.InitWithPredefinedData();
            return;
        }

        mWidth = mPreData.width > 0 ? mPreData.width : 1;
        mUIYOffset = mPreData.uiYOffset;
        BuildingUpgradePredefinedData up = GetUpgradeData();
        // A zero or negative row value becomes 1.
        mTotalHP = (int)up.hitPoints > 0 ? (int)up.hitPoints : 1;

        if ((int)up.attackValue > 0)
        {
            // Created only on the first call; calls after an upgrade just change its numbers.
            if (mAttackComponent == null)
            {
                mAttackComponent = GetComponent<AttackComponent>();
                if (mAttackComponent == null)
                {
                    mAttackComponent = gameObject.AddComponent<AttackComponent>();
                }
                mAttackComponent.Init(this, AttackComponent.AttackType.Shoot, transform);
            }
            mAttackComponent.damage = (int)up.attackValue;
            mAttackComponent.damageMax = (int)up.attackValue;
            mAttackComponent.range = up.attackRange;
            // A zero or negative interval becomes one second; otherwise the timer in UpdateLogic
            // would fire on every tick.
            mAttackComponent.interval = (float)up.attackInterval > 0f ? (float)up.attackInterval : 1f;
            mAttackComponent.targets = Targets.TGT_GroundAndAir;

            if (mTowerAnim != null)
            {
                mTowerAnim.AttackCoolDownTime = mAttackComponent.interval;
                mTowerAnim.attackActionDelegate = TowerAttack;
                mTowerAnim.attackCompleteDelegate = TowerAttackComplete;
                mTowerAnim.SetLevel(mLevel);
            }
        }
    }

    /// <summary>
    /// The predefined data of the current level (the last row above the table), null for a
    /// building without predefined data.
    /// </summary>
    public BuildingUpgradePredefinedData GetUpgradeData()
    {
        if (mPreData == null || mPreData.upgradeData == null || mPreData.upgradeData.Length == 0)
        {
            return null;
        }
        // Level 1 reads row 0. With 3 rows, level 5 reads row 2 and level 0 reads row 0.
        int index = Mathf.Clamp((int)mLevel - 1, 0, mPreData.upgradeData.Length - 1);
        return mPreData.upgradeData[index];
    }

    public override void StateIdle()
    {
        base.StateIdle();
        if (mTowerAnim != null)
        {
            mTowerAnim.SetIdle();
        }
        if (mStorageAnim != null)
        {
            mStorageAnim.SetIdle();
        }
    }

    public override void UpdateLogic()
    {
        base.UpdateLogic();
        if (mAttackComponent == null || mCurState == EFStateID.STATE_Destroy || mCurState == EFStateID.STATE_Ice)
        {
            return;
        }
        if (!(EFCamera.instance.activeSceneManager is XCHighLimitSceneManger))
        {
            return;
        }

        // A new search runs only when the target is gone, destroyed or out of range, so the
        // building keeps shooting the same unit while it can.
        if (mTarget == null || mTarget.State == EFStateID.STATE_Destroy ||
            !EFUtility.InAttackRange(transform.position, mTarget.transform.position, mAttackComponent.range))
        {
            EFAvatar next = EFCamera.instance.activeSceneManager.FindTargetInRange(this, mAttackComponent.range);
            // State changes only when the target changes. A fresh target resets the timer, so the
            // first timed shot comes a full interval later.
            if (next != mTarget)
            {
                mTarget = next;
                mAttackComponent.target = next;
                if (mTarget == null)
                {
                    mStateMachine.ChangeState(EFStateID.STATE_Idle);
                }
                else
                {
                    mAttackTimer = 0f;
                    mStateMachine.ChangeState(EFStateID.STATE_Attack);
                    if (mTowerAnim != null)
                    {
                        mTowerAnim.SetAttack();
                    }
                }
            }
        }

        if (mTarget == null)
        {
            return;
        }

        // TowerAnim keeps its own cool-down, which was set to the interval, and calls TowerAttack
        // back when it shoots.
        if (mTowerAnim != null)
        {
            mTowerAnim.UpdateLogic();
        }
        else
        {
            // With a 1.5 s interval and 0.5 s ticks, the third tick fires; the timer then restarts
            // at 0, and any overshoot is dropped.
            mAttackTimer += Time.deltaTime;
            if (mAttackTimer >= mAttackComponent.interval)
            {
                mAttackTimer = 0f;
                TowerAttack();
            }
        }
    }

    protected void TowerAttack()
    {
        // Checked again because the animation may call back after the target has died or the
        // building has frozen.
        if (mTarget != null && mTarget.State != EFStateID.STATE_Destroy && mCurState != EFStateID.STATE_Ice)
        {
            mAttackComponent.Attack(false);
        }
    }

    protected void TowerAttackComplete()
    {
        // Dropping a dead target here makes the next UpdateLogic search for another.
        if (mTarget == null || mTarget.State == EFStateID.STATE_Destroy)
        {
            mTarget = null;
        }
    }

    public override void StateDestory(int senderID)
    {
        // Cleared first, so any TowerAttack callback that comes later finds no target.
        mTarget = null;
        base.StateDestory(senderID);
        if (mTowerAnim != null)
        {
            mTowerAnim.SetDestory();
        }
        if (mStorageAnim != null)
        {
            mStorageAnim.SetDestory();
        }
    }

    /// <summary>
    /// The nearest point of the building's footprint to the attacker.
    /// </summary>
    public override Vector3 GetAttackPosition(EFObject attacker, MapPos pos)
    {
        // With no attacker, the building's own position is clamped into the footprint instead.
        return NearestPoint(attacker != null ? attacker.transform.position : transform.position);
    }

    /// <summary>
    /// The point of the building's footprint nearest to a point.
    /// </summary>
    public Vector3 NearestPoint(Vector3 from)
    {
        Vector3 a = EFUtility.MapPosToWorldPos(mMapPos, ObjectType.OT_Building);
        // World points of the first and last cells; for example, from (10,10) with width 3 these
        // are cells (10,10) and (12,12). Min and Max keep the clamp correct whichever way the axes
        // run in world space.
        Vector3 b = EFUtility.MapPosToWorldPos(new MapPos(mMapPos.x + mWidth - 1, mMapPos.y + mWidth - 1), ObjectType.OT_Building);
        // Height stays the building's own and only x and z are clamped, so a point inside the
        // rectangle comes back unchanged.
        Vector3 result = transform.position;
        result.x = Mathf.Clamp(from.x, Mathf.Min(a.x, b.x), Mathf.Max(a.x, b.x));
        result.z = Mathf.Clamp(from.z, Mathf.Min(a.z, b.z), Mathf.Max(a.z, b.z));
        return result;
    }

    /// <summary>
    /// The ice spell: the building shows frozen for the duration.
    /// </summary>
    public void FrozenEffect(float duration, Texture texture)
    {
        // One FrozenEffect per building: a second spell is handed to the same component instead of
        // adding another.
        FrozenEffect effect = gameObject.GetComponent<FrozenEffect>();
        if (effect == null)
        {
            effect = gameObject.AddComponent<FrozenEffect>();
        }
        effect.Begin(duration, mRoot, texture);
    }

    /// <summary>
    /// The upgrade bar reached the end of the upgrade (sent by UpgradeBar): the building is one
    /// level higher.
    /// </summary>
    public virtual void CompleteUpgrade()
    {
        UpgradeBar bar = GetComponent<UpgradeBar>();
        if (bar != null)
        {
            bar.Clear();
        }
        // Without a level table the level rises by one each time; with one, it stops at the row
        // count, so 3 rows cap it at 3.
        int maxLevel = mPreData != null && mPreData.upgradeData != null ? mPreData.upgradeData.Length : (int)mLevel + 1;
        if ((int)mLevel < maxLevel)
        {
            mLevel = (int)mLevel + 1;
        }
        mData.level = (int)mLevel;
        BuildingData buildingData = mData as BuildingData;
        if (buildingData != null)
        {
            buildingData.upgradeEndTime = 0;
        }
        // Re-read for the new level, after which the building is fully healed to its new total.
        InitWithPredefinedData();
        mCurHP = (int)mTotalHP;
        if (mTowerAnim != null)
        {
            mTowerAnim.SetLevel(mLevel);
        }
        if (mStorageAnim != null)
        {
            mStorageAnim.SetIdle();
        }
        // A storage or town centre one level up holds more.
        XCBuildSceneManager home = EFCamera.instance.activeSceneManager as XCBuildSceneManager;
        if (home != null)
        {
            home.RefreshStorages();
            home.RefreshSelection(this);
        }
    }
}
