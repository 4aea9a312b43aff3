namespace EmpireForce
{
    /// <summary>
    /// Tells the server the task progress made on this device (union.updateTasks: mails read);
    /// once it is taken, nothing is left to sync.
    /// </summary>
    public class EvtEmpireTaskUpdate : CommonWWWEvent
    {
        private System.Action<bool> mCallback;
        private int mSentReadMails;

        public EvtEmpireTaskUpdate() : this(false, null)
        {
        }

        /// <summary>
        /// quit: sent as the game closes; callback (may be null) hears whether it was taken.
        /// </summary>
        public EvtEmpireTaskUpdate(bool quit, System.Action<bool> callback) : base("union.updateTasks")
        {
            mCallback = callback;
            mSentReadMails = RuntimeTask.sReadMailCount;
            AddData("read_mail", mSentReadMails);
            if (quit)
                AddData("quit", 1);
            EmpireTaskExtraData.IsNeedSync = false;
        }

        protected override void response(int code)
        {
            base.response(code);
            if (code == 0)
            {
                RuntimeTask.sReadMailCount -= mSentReadMails;
                if (RecvData.ContainsKey("pep"))
                    EmpireTaskExtraData.Instance.m_Pep = GetInteger("pep");
            }
            else
            {
                // Not taken: the progress waits for the next sync.
                EmpireTaskExtraData.IsNeedSync = true;
            }
            if (mCallback != null)
                mCallback(code == 0);
        }
    }
}
