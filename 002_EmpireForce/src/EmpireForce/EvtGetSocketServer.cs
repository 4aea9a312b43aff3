using System;

namespace EmpireForce
{
    /// <summary>
    /// Asks where the socket server listens (api.getSocketServer): its port on the game server's
    /// host, and a one-time ticket to log in with. done(port, ticket), port 0 when refused.
    /// </summary>
    public class EvtGetSocketServer : CommonWWWEvent
    {
        private Action<int, string> mDone;

        public EvtGetSocketServer(Action<int, string> done) : base("api.getSocketServer")
        {
            mDone = done;
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                mDone(0, null);
                return;
            }
            mDone(GetInteger("port"), GetString("ticket"));
        }
    }
}
