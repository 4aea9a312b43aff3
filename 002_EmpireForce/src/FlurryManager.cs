using UnityEngine;

/// <summary>
/// Analytics events. The analytics service is not part of the game; each event goes to the log
/// with its parameters.
/// </summary>
public static class FlurryManager
{
    public enum EventType
    {
        DiamondConsume
    }

    public static void LogEvent(EventType type, string[] parameters)
    {
        Debug.Log("Flurry " + type + ": " + (parameters == null ? string.Empty : string.Join(",", parameters)));
    }
}
