/// <summary>
/// States of a unit's state machine. STATE_None means no state has been entered yet.
/// </summary>
public enum EFStateID
{
    STATE_None,
    STATE_Idle,
    STATE_Seek,
    STATE_Move,
    STATE_Attack,
    STATE_Skill,
    STATE_Ice,
    STATE_HitFly,
    STATE_Destroy
}
