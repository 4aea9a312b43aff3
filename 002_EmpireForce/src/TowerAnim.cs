using UnityEngine;

/// <summary>
/// The animation of a defence building. The building calls SetIdle, SetAttack, SetDestory,
/// SetInUpdate and SetLevel as its state changes and UpdateLogic every fixed step; during an
/// attack the tower reports its hit (attackActionDelegate) after AttackDelayTime and the end of
/// the attack (attackCompleteDelegate) after AttackCoolDownTime.
/// </summary>
public class TowerAnim : MonoBehaviour
{
    public delegate void AttackActionDelegate();
    public AttackActionDelegate attackActionDelegate;

    public delegate void AttackCompleteDelegate();
    public AttackCompleteDelegate attackCompleteDelegate;

    public float AttackDelayTime;
    public float AttackCoolDownTime = 1f;

    // The model shown while the tower stands and when it is destroyed.
    public GameObject NormalObject;
    public GameObject DestroyObject;

    protected int mLevel = 1;
    protected bool mAttacking;
    protected bool mHitDone;
    protected float mTimer;

    public int level
    {
        get { return mLevel; }
    }

    public bool attacking
    {
        get { return mAttacking; }
    }

    /// <summary>
    /// Times the attack when no animation clip does (subclasses with an AnimControl hand it over).
    /// </summary>
    public virtual void UpdateLogic()
    {
        if (!mAttacking)
        {
            return;
        }

        mTimer += Time.deltaTime;
        if (!mHitDone && mTimer >= AttackDelayTime)
        {
            mHitDone = true;
            if (attackActionDelegate != null)
            {
                attackActionDelegate();
            }
        }
        if (mTimer >= AttackCoolDownTime)
        {
            mTimer = 0f;
            mHitDone = false;
            if (attackCompleteDelegate != null)
            {
                attackCompleteDelegate();
            }
        }
    }

    public virtual void SetAttack()
    {
        mAttacking = true;
        mHitDone = false;
        mTimer = 0f;
        ShowDestroyed(false);
    }

    public virtual void SetIdle()
    {
        mAttacking = false;
        mTimer = 0f;
        ShowDestroyed(false);
    }

    public virtual void SetDestory()
    {
        mAttacking = false;
        ShowDestroyed(true);
    }

    public virtual void SetInUpdate()
    {
        mAttacking = false;
        ShowDestroyed(false);
    }

    public virtual void SetLevel(int level)
    {
        mLevel = level;
    }

    protected void ShowDestroyed(bool destroyed)
    {
        if (NormalObject != null)
        {
            NormalObject.SetActive(!destroyed);
        }
        if (DestroyObject != null)
        {
            DestroyObject.SetActive(destroyed);
        }
    }
}
