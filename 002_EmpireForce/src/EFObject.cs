using UnityEngine;

/// <summary>
/// The base of every object of a scene (buildings, units, heroes). Its logic runs in the scene's
/// fixed steps (UpdateLogic) through a state machine; other objects reach it only by messages
/// (MessageRouter calls OnMessage), so a battle and its replay take the same course.
/// </summary>
public class EFObject : AbstractLogicBehaviour
{
    protected int mUID;
    protected EFObjectID mObjectID;
    protected WorseInt mLevel = 1;
    protected ObjectData mData;
    protected bool mFriend;

    protected WorseInt mCurHP = 0;
    protected WorseInt mTotalHP = 0;

    // The model's root; overhead widgets and effects hang off it.
    protected Transform mRoot;
    protected float mUIYOffset;
    protected HealthBar mHealthBar;
    protected AnimControl mAnim;

    protected EFStateID mCurState = EFStateID.STATE_None;
    protected EFStateID mLastState = EFStateID.STATE_None;
    protected EFStateMachine mStateMachine;

    // Seconds left of a wait asked for with MSG_ChangeState.
    protected float mWaitTimer;

    // Left-top cell on the object's own grid.
    protected MapPos mMapPos = new MapPos();

    public int uID
    {
        get { return mUID; }
        set { mUID = value; }
    }

    public EFObjectID objectID
    {
        get { return mObjectID; }
    }

    public int level
    {
        get { return mLevel; }
    }

    public ObjectData data
    {
        get { return mData; }
    }

    public EFStateID State
    {
        get { return mCurState; }
    }

    public int curHP
    {
        get { return mCurHP; }
    }

    public int totalHP
    {
        get { return mTotalHP; }
    }

    public MapPos mapPos
    {
        get { return mMapPos; }
    }

    public AnimControl anim
    {
        get { return mAnim; }
    }

    public virtual bool friend
    {
        get { return mFriend; }
        set { mFriend = value; }
    }

    /// <summary>
    /// Which grid the object stands on.
    /// </summary>
    public virtual ObjectType objectType
    {
        get { return ObjectType.OT_Building; }
    }

    protected virtual void Awake()
    {
        mRoot = transform.Find("Root");
        if (mRoot == null)
        {
            mRoot = transform;
        }
        mAnim = GetComponentInChildren<AnimControl>();
    }

    /// <summary>
    /// Takes the saved state, places the object on its cell, reads its stats from the predefined
    /// data and starts its state machine in Idle. The scene manager sets uID before.
    /// </summary>
    public virtual void Init(ObjectData data)
    {
        mData = data;
        mObjectID = (EFObjectID)data.objectID;
        mLevel = (int)data.level;
        mFriend = data is AvatarData && (data as AvatarData).friend;

        SetPosition(data.leftTopPos);

        InitWithPredefinedData();
        mCurHP = (int)mTotalHP;
        if (data is AvatarData)
        {
            // Through the property, so a subclass sets up what its side needs (enemy health bar).
            friend = mFriend;
        }

        mStateMachine = CreateStateMachine();
        mCurState = EFStateID.STATE_None;
        mLastState = EFStateID.STATE_None;
        mStateMachine.ChangeState(EFStateID.STATE_Idle);
    }

    /// <summary>
    /// Places the object with its left-top cell at a one-dimensional cell index of its grid.
    /// </summary>
    public virtual void SetPosition(int leftTopPos)
    {
        mMapPos = EFUtility.OneDimenToTwoDimen(leftTopPos, objectType);
        transform.position = EFUtility.MapPosToWorldPos(mMapPos, objectType);
    }

    /// <summary>
    /// Reads the object's stats (hit points, attack, offsets) from the predefined data.
    /// </summary>
    protected virtual void InitWithPredefinedData()
    {
        mTotalHP = 1;
    }

    protected virtual EFStateMachine CreateStateMachine()
    {
        return new EFStateMachine(this);
    }

    public EFStateMachine GetStateMachine()
    {
        return mStateMachine;
    }

    /// <summary>
    /// Called by the state machine when it enters a state.
    /// </summary>
    public void SetState(EFStateID state)
    {
        if (state != mCurState)
        {
            mLastState = mCurState;
        }
        mCurState = state;
    }

    public override void UpdateLogic()
    {
        if (mStateMachine != null)
        {
            mStateMachine.UpdateLogic();
        }
        if (mWaitTimer > 0f)
        {
            mWaitTimer -= Time.deltaTime;
            if (mWaitTimer <= 0f)
            {
                OnWaitEnd();
            }
        }
    }

    /// <summary>
    /// A message from MessageRouter: an attack or heal (AttackMsg), a state change (EFStateID), a
    /// freeze (float duration) or a timed wake-up (int).
    /// </summary>
    public virtual void OnMessage(EFMessageID id, int senderUID, object info)
    {
        if (mStateMachine == null || mCurState == EFStateID.STATE_Destroy)
        {
            return;
        }

        switch (id)
        {
            case EFMessageID.MSG_Attack:
                StateAttacked(info as AttackMsg);
                if (mCurState != EFStateID.STATE_Destroy && (int)mCurHP <= 0)
                {
                    StateDestory(senderUID);
                }
                break;
            case EFMessageID.MSG_RESERVED_SetState:
                mStateMachine.ChangeState((EFStateID)info);
                break;
            case EFMessageID.MSG_Ice:
                StateIce(System.Convert.ToSingle(info));
                break;
            case EFMessageID.MSG_ChangeState:
                // A wait of info seconds before the object moves on (StateIdle asks for it).
                mWaitTimer = info is int ? (int)info : 0;
                if (mWaitTimer <= 0f)
                {
                    OnWaitEnd();
                }
                break;
            case EFMessageID.MSG_BoardcastDestroy:
                OnTargetDestroyed(senderUID);
                break;
        }
    }

    public virtual void StateIdle()
    {
        if (mAnim != null)
        {
            mAnim.ActionChange(AnimationType.Idle, false);
        }
    }

    /// <summary>
    /// Takes the damage of an attack (a negative damage heals), never above the total HP. The
    /// health bar appears with the first damage.
    /// </summary>
    public virtual void StateAttacked(AttackMsg msg)
    {
        if (msg == null)
        {
            return;
        }

        int hp = (int)mCurHP - CalcDamage(msg);
        if (hp > (int)mTotalHP)
        {
            hp = mTotalHP;
        }
        if (hp < 0)
        {
            hp = 0;
        }
        mCurHP = hp;

        if (mHealthBar == null && (int)mCurHP < (int)mTotalHP)
        {
            mHealthBar = gameObject.GetComponent<HealthBar>();
            if (mHealthBar == null)
            {
                mHealthBar = gameObject.AddComponent<HealthBar>();
            }
            mHealthBar.Init(mUIYOffset, mTotalHP, this);
        }
        if (mHealthBar != null)
        {
            mHealthBar.UpdateHP(mCurHP);
        }
    }

    /// <summary>
    /// The damage this object takes from an attack; buildings take it whole.
    /// </summary>
    protected virtual int CalcDamage(AttackMsg msg)
    {
        return msg.damage;
    }

    /// <summary>
    /// The object is destroyed: it stops taking part, and the scene counts it and tells every
    /// object that aimed at it.
    /// </summary>
    public virtual void StateDestory(int senderID)
    {
        mCurHP = 0;
        mStateMachine.ChangeState(EFStateID.STATE_Destroy);
        if (mHealthBar != null)
        {
            mHealthBar.Clear();
        }
        XCSceneManager scene = EFCamera.instance.activeSceneManager;
        if (scene != null)
        {
            scene.OnObjectDestroyed(this, senderID);
        }
    }

    /// <summary>
    /// Frozen: the object does nothing for the duration, then goes back to what it did.
    /// </summary>
    public virtual void StateIce(float duration)
    {
        EFStateID back = mCurState == EFStateID.STATE_Ice ? mLastState : mCurState;
        mStateMachine.ChangeState(EFStateID.STATE_Ice);
        MessageRouter.instance.SendSetStateMessage(back, mUID, mUID, duration);
    }

    /// <summary>
    /// A timed wait asked for in StateIdle is over: the object idles on (a unit walks somewhere).
    /// </summary>
    protected virtual void OnWaitEnd()
    {
        if (mCurState == EFStateID.STATE_Idle)
        {
            mStateMachine.ChangeState(EFStateID.STATE_Idle);
        }
    }

    /// <summary>
    /// An object this one may have aimed at was destroyed.
    /// </summary>
    protected virtual void OnTargetDestroyed(int targetUID)
    {
    }

    /// <summary>
    /// The point an attacker goes to to hit this object; pos is the attacker's cell when known
    /// (MapPos.Null otherwise).
    /// </summary>
    public virtual Vector3 GetAttackPosition(EFObject attacker, MapPos pos)
    {
        return transform.position;
    }

    /// <summary>
    /// Removes the overhead widgets.
    /// </summary>
    public virtual void Clear()
    {
        if (mHealthBar != null)
        {
            mHealthBar.Clear();
        }
    }
}
