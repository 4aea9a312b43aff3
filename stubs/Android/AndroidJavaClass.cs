// Stands in for Unity's AndroidJavaClass: static calls into the phone's Java side, routed to the Java classes
// that are stood in for here (by their Java name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        // Java class name → the stand-in type whose public static methods answer the calls.
        private static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>
        {
            { "com.lanvenor.sdkproxy3.BaseProxy", typeof(Android.BaseProxy) },
        };

        private readonly Type mType;

        public AndroidJavaClass(string className)
        {
            if (!s_Classes.TryGetValue(className, out mType))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        private object Invoke(string methodName, object[] args)
        {
            System.Reflection.MethodInfo m = mType.GetMethod(methodName);
            if (m == null)
                throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(null, args);
        }

        public void Dispose()
        {
        }
    }
}
