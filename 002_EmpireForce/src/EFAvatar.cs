using UnityEngine;

/// <summary>
/// A unit that walks on the avatar grid: soldiers, summoned troops, heroes and the city's
/// workers. In the home city (low-limit scene) it idles and wanders between random waits.
/// </summary>
public class EFAvatar : EFObject
{
    protected float mMovementSpeed;
    // Walls do not stop it (flying units, heroes in the home city, enemy heroes).
    protected bool mThroughWall;
    // Seconds an idle unit waits before it wanders again.
    protected int mIdleTimeMin = 2;
    protected int mIdleTimeMax = 6;

    protected Vector3 mDestination;
    protected bool mHasDestination;
    protected float mHeight;

    public override ObjectType objectType
    {
        get { return ObjectType.OT_Avatar; }
    }

    public override void Init(ObjectData data)
    {
        base.Init(data);
        if (mAnim != null)
        {
            mAnim.uID = mUID;
        }
    }

    /// <summary>
    /// Raises the model to a flight height (0 puts it back on the ground).
    /// </summary>
    public void InitHeight(float height)
    {
        mHeight = height;
        if (mRoot != null && mRoot != transform)
        {
            Vector3 local = mRoot.localPosition;
            local.y = height;
            mRoot.localPosition = local;
        }
    }

    public override void StateIdle()
    {
        base.StateIdle();
        if (EFCamera.instance.activeSceneManager is XCLowLimitSceneManager)
        {
            int waitTime = RandomManager.instance.Get(mUID).Rand(mIdleTimeMin, mIdleTimeMax);
            MessageRouter.instance.SendMessage(EFMessageID.MSG_ChangeState, mUID, mUID, waitTime);
        }
    }

    /// <summary>
    /// The idle wait in the home city is over: walk to a random walkable cell nearby.
    /// </summary>
    protected override void OnWaitEnd()
    {
        if (mCurState != EFStateID.STATE_Idle)
        {
            return;
        }

        MapPos cur = EFUtility.WorldPosToMapPos(transform.position, ObjectType.OT_Avatar);
        RandomStream random = RandomManager.instance.Get(mUID);
        MapPos next = new MapPos(cur.x + random.Rand(-6, 7), cur.y + random.Rand(-6, 7));
        next.x = Mathf.Clamp(next.x, 0, MapPos.MICRO_SIZE - 1);
        next.y = Mathf.Clamp(next.y, 0, MapPos.MICRO_SIZE - 1);
        if (!AStarPath.instance.IsWalkable(next))
        {
            next = AStarPath.instance.GetWalkableSurround(next);
        }
        MoveTo(EFUtility.MapPosToWorldPos(next, ObjectType.OT_Avatar));
        mStateMachine.ChangeState(EFStateID.STATE_Move);
    }

    /// <summary>
    /// Starts walking to a point.
    /// </summary>
    public void MoveTo(Vector3 destination)
    {
        mDestination = destination;
        mDestination.y = transform.position.y;
        mHasDestination = true;
        Vector3 dir = mDestination - transform.position;
        if (mAnim != null)
        {
            mAnim.DirectChange(dir);
            mAnim.ActionChange(AnimationType.Walk, false);
        }
    }

    /// <summary>
    /// One fixed step of walking; true once the destination is reached.
    /// </summary>
    public bool StepMove()
    {
        if (!mHasDestination)
        {
            return true;
        }

        Vector3 pos = transform.position;
        Vector3 delta = mDestination - pos;
        delta.y = 0f;
        float step = mMovementSpeed * Time.deltaTime;
        if (delta.magnitude <= step)
        {
            pos.x = mDestination.x;
            pos.z = mDestination.z;
            transform.position = pos;
            mHasDestination = false;
        }
        else
        {
            transform.position = pos + delta.normalized * step;
        }
        mMapPos = EFUtility.WorldPosToMapPos(transform.position, ObjectType.OT_Avatar);
        return !mHasDestination;
    }

    public override void UpdateLogic()
    {
        base.UpdateLogic();
        // The home city's wandering: back to idle (and a new wait) once there.
        if (mCurState == EFStateID.STATE_Move && mStateMachine != null && !(mStateMachine is ArmyStateMachine))
        {
            if (StepMove())
            {
                mStateMachine.ChangeState(EFStateID.STATE_Idle);
            }
        }
    }
}
