/// <summary>
/// The state machine of a scene object: ChangeState records the state on the owner and runs the
/// state's entry, UpdateLogic runs the current state once per fixed step. This base knows the
/// states every object has (idle, frozen, destroyed).
/// </summary>
public class EFStateMachine
{
    protected EFObject mOwner;

    public EFStateMachine(EFObject owner)
    {
        mOwner = owner;
    }

    public void ChangeState(EFStateID state)
    {
        // Nothing leaves the destroyed state.
        if (mOwner.State == EFStateID.STATE_Destroy)
        {
            return;
        }
        mOwner.SetState(state);
        Enter(state);
    }

    protected virtual void Enter(EFStateID state)
    {
        switch (state)
        {
            case EFStateID.STATE_Idle:
                mOwner.StateIdle();
                break;
            case EFStateID.STATE_Ice:
                if (mOwner.anim != null)
                {
                    mOwner.anim.ActionChange(AnimationType.Idle, false);
                }
                break;
        }
    }

    public virtual void UpdateLogic()
    {
        if (mOwner.anim != null && mOwner.State != EFStateID.STATE_Destroy && mOwner.State != EFStateID.STATE_Ice)
        {
            mOwner.anim.UpdateLogic();
        }
    }
}
