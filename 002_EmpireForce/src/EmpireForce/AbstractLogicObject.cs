namespace EmpireForce
{
    /// <summary>
    /// A plain object (no GameObject) stepped by the scene manager like AbstractLogicBehaviour, for
    /// skill effects that only run logic. It is dropped once LogicState is not 0.
    /// </summary>
    public abstract class AbstractLogicObject : ILogicObject
    {
        private int mMangerIndex = -1;

        int ILogicObject.MangerIndex
        {
            get { return mMangerIndex; }
            set { mMangerIndex = value; }
        }

        public virtual int LogicState
        {
            get { return 0; }
        }

        public abstract void UpdateLogic();
    }
}
