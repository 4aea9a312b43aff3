/// <summary>
/// The state machine of a hero in a fight: a unit's states plus its skill.
/// </summary>
public class HeroStateMachine : ArmyStateMachine
{
    protected Hero mHero;

    public HeroStateMachine(Hero owner) : base(owner)
    {
        mHero = owner;
    }

    protected override void Enter(EFStateID state)
    {
        if (state == EFStateID.STATE_Skill)
        {
            mHero.StateSkill();
            return;
        }
        base.Enter(state);
    }
}
