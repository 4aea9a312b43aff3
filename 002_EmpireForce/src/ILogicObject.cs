/// <summary>
/// Something the active scene manager steps once per fixed logic step (AddLogicObject). The
/// manager keeps its slot in MangerIndex (-1 when not registered) and drops it once LogicState is
/// no longer 0.
/// </summary>
public interface ILogicObject
{
    int MangerIndex { get; set; }

    int LogicState { get; }

    void UpdateLogic();
}
