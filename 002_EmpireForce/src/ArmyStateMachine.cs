/// <summary>
/// The state machine of a fighting unit: it seeks a target, walks to it and attacks it.
/// </summary>
public class ArmyStateMachine : EFStateMachine
{
    /// <summary>
    /// The same owner the base holds, typed as Army so its state methods can be called.
    /// </summary>
    protected Army mArmy;

    public ArmyStateMachine(Army owner) : base(owner)
    {
        mArmy = owner;
    }

    protected override void Enter(EFStateID state)
    {
        // Entering Seek, Move or Attack runs the unit's one-time setup; every other state goes to
        // the base machine.
        switch (state)
        {
            case EFStateID.STATE_Seek:
                mArmy.StateSeek();
                break;
            case EFStateID.STATE_Move:
                mArmy.StateMove();
                break;
            case EFStateID.STATE_Attack:
                mArmy.StateAttack();
                break;
            default:
                base.Enter(state);
                break;
        }
    }

    public override void UpdateLogic()
    {
        // The base logic runs first, then the per-step work of Move or Attack; Seek needs none
        // here.
        base.UpdateLogic();
        switch (mArmy.State)
        {
            case EFStateID.STATE_Move:
                mArmy.UpdateMove();
                break;
            case EFStateID.STATE_Attack:
                mArmy.UpdateAttack();
                break;
        }
    }
}
