using System.Text;
using UnityEngine;

/// <summary>
/// Breadcrumbs for parse failures that are hard to reproduce: a section opened with Begin collects
/// checks and values, Flush sends what was collected to the log, End closes the section and drops
/// what was not sent.
/// </summary>
public static class ScriptDebugger
{
    private static string sSection;
    private static readonly StringBuilder sTrace = new StringBuilder();

    public static void Begin(string section)
    {
        sSection = section;
        sTrace.Length = 0;
    }

    /// <summary>
    /// Notes whether value was there, under name.
    /// </summary>
    public static void IsNull(string name, object value)
    {
        Append(name + (value == null ? ":null" : ":ok"));
    }

    public static void Log(string name, string text)
    {
        Append(name + ":" + text);
    }

    public static void Flush()
    {
        if (sTrace.Length > 0)
        {
            SendLog("[" + sSection + "] " + sTrace.ToString());
        }
        sTrace.Length = 0;
    }

    public static void End()
    {
        sSection = null;
        sTrace.Length = 0;
    }

    public static void SendLog(string text)
    {
        Debug.LogWarning("ScriptDebugger " + text);
    }

    private static void Append(string entry)
    {
        if (sTrace.Length > 0)
            sTrace.Append(' ');
        sTrace.Append(entry);
    }
}
