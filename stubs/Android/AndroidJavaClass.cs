// Stands in for the Unity engine's AndroidJavaClass and, behind it, the Java side of the phone SDK bridge
// (class com.lanvenor.sdkproxy3.BaseProxy). Calls answer the way the SDK does: the result of a call at once,
// and the SDK's verdict later, by UnitySendMessage to the bridge object "_SDKProxy3" on a later frame.
// AndroidHost holds what the SDK would know (the account, issued sessions, the payment outcome).
using System;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        const string k_BaseProxy = "com.lanvenor.sdkproxy3.BaseProxy";
        const string k_BridgeObject = "_SDKProxy3";

        readonly string m_ClassName;

        public AndroidJavaClass(string className)
        {
            if (className != k_BaseProxy)
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            m_ClassName = className;
        }

        public void Dispose()
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object r = Call(methodName, args);
            if (r == null)
                return default(ReturnType);
            return (ReturnType)Convert.ChangeType(r, typeof(ReturnType));
        }

        object Call(string methodName, object[] args)
        {
            AndroidHost.Calls.Add(methodName);
            switch (methodName)
            {
                case "Init":
                    Reply("CallbackInit", "{\"err\":0}");
                    return 0;
                case "Login":
                    {
                        string uid = AndroidHost.Uid;
                        string sess = AndroidHost.IssueSession(uid);
                        Reply("CallbackLogin", "{\"err\":0,\"uid\":" + Quote(uid) + ",\"sess\":" + Quote(sess) + "}");
                        return 0;
                    }
                case "Exit":
                    Reply("CallbackExit", "{\"err\":0}");
                    return 0;
                case "Pay":
                    Reply("CallbackPay", "{\"err\":" + AndroidHost.PayErr + "}");
                    return 0;
                case "GetMetaData":
                    return MetaData(args.Length > 0 ? args[0] as string[] : null);
                case "ShowToast":
                    {
                        string text = args.Length > 0 && args[0] != null ? args[0].ToString() : "";
                        AndroidHost.Toasts.Add(text);
                        Debug.Log("Toast: " + text);
                        return null;
                    }
                case "RestartApplication":
                    Debug.Log("RestartApplication");
                    AndroidHost.RestartRequested = true;
                    return null;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + m_ClassName + "." + methodName);
        }

        static void Reply(string method, string json)
        {
            Engine.QueueNativeMessage(k_BridgeObject, method, json);
        }

        // The application's meta-data asked for, as one JSON object; names without a value are left out.
        static string MetaData(string[] names)
        {
            StringBuilder sb = new StringBuilder("{");
            if (names != null)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    string value;
                    if (names[i] == null || !AndroidHost.MetaData.TryGetValue(names[i], out value))
                        continue;
                    if (sb.Length > 1)
                        sb.Append(',');
                    sb.Append(Quote(names[i])).Append(':').Append(Quote(value));
                }
            }
            return sb.Append('}').ToString();
        }

        static string Quote(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
