// Stands in for what the phone and its SDK know: the signed-in account, the sessions the SDK issued, the
// outcome of a payment, the application's meta-data. The start program and the tests read and set it; the
// sign-in (OpenId) stand-in asks IsIssued whether a session is one the SDK gave out for that account.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidHost
    {
        // Payment result sent to CallbackPay. Nothing is paid unless a test sets 0 itself; the default 2 is
        // the payment cancelled in the SDK's window.
        public const int PayCancelled = 2;
        public static int PayErr = PayCancelled;

        // The SDK account; by default one per device.
        static string s_Uid;

        public static string Uid
        {
            get { return s_Uid ?? "xm" + SystemInfo.deviceUniqueIdentifier; }
            set { s_Uid = value; }
        }

        // Values of the application's meta-data (the manifest), by name.
        public static readonly Dictionary<string, string> MetaData = new Dictionary<string, string>();

        // Every SDK method called, in order; every toast shown.
        public static readonly List<string> Calls = new List<string>();
        public static readonly List<string> Toasts = new List<string>();

        public static bool RestartRequested;

        static readonly Dictionary<string, string> s_Sessions = new Dictionary<string, string>();

        // A new session for uid on each login; it replaces the one issued before.
        internal static string IssueSession(string uid)
        {
            string sess = Guid.NewGuid().ToString("N");
            lock (s_Sessions)
                s_Sessions[uid] = sess;
            return sess;
        }

        public static bool IsIssued(string uid, string session)
        {
            if (uid == null || string.IsNullOrEmpty(session))
                return false;
            lock (s_Sessions)
            {
                string sess;
                return s_Sessions.TryGetValue(uid, out sess) && sess == session;
            }
        }

        public static void Reset()
        {
            PayErr = PayCancelled;
            s_Uid = null;
            MetaData.Clear();
            Calls.Clear();
            Toasts.Clear();
            RestartRequested = false;
            lock (s_Sessions)
                s_Sessions.Clear();
        }
    }
}
