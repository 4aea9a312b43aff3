namespace EmpireForce
{
    /// <summary>
    /// Fetches the player's standing in the empire's tasks (union.getTasks): the pep earned.
    /// </summary>
    public class EvtEmpireTaskRequest : CommonWWWEvent
    {
        public EvtEmpireTaskRequest() : base("union.getTasks")
        {
        }

        protected override void response(int code)
        {
            base.response(code);
            if (code != 0)
                return;
            if (RecvData.ContainsKey("pep"))
                EmpireTaskExtraData.Instance.m_Pep = GetInteger("pep");
        }
    }
}
