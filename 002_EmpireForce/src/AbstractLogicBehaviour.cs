using UnityEngine;

/// <summary>
/// A scene component whose game logic runs in the battle's fixed steps instead of Update: the
/// scene manager calls UpdateLogic once per step (XCSceneManager.FixedUpdateLogic), so battles
/// and their replays take the same course.
/// </summary>
public abstract class AbstractLogicBehaviour : MonoBehaviour, ILogicObject
{
    private int mMangerIndex = -1;

    int ILogicObject.MangerIndex
    {
        get { return mMangerIndex; }
        set { mMangerIndex = value; }
    }

    /// <summary>
    /// 0 while the object takes part in the logic; a destroyed object leaves it.
    /// </summary>
    public virtual int LogicState
    {
        get { return this ? 0 : 1; }
    }

    public abstract void UpdateLogic();
}
