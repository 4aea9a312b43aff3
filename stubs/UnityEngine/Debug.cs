// Stands in for the Unity engine's Debug: keeps every line in Host.Log (the Player prints them).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, string text)
        {
            // Unity shows no bracketed level prefix; this stub adds one to each stored line.
            string line = "[" + level + "] " + text;
            lock (Host.Log)
                Host.Log.Add(line);
        }

        public static void Log(object message)
        {
            Write("Log", message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Write("Error", message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception.ToString());
        }
    }
}
