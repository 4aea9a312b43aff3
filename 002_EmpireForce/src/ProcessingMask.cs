using UnityEngine;

/// <summary>
/// Blocks the screen while the game waits for the server.
/// </summary>
public class ProcessingMask : MonoBehaviour
{
    private static ProcessingMask sInstance;
    private static bool sActive = false;

    // Wired in the scene: what covers the screen.
    public GameObject m_Mask;
    public UILabel m_Message;

    public static bool IsActive
    {
        get { return sActive; }
    }

    void Awake()
    {
        sInstance = this;
        Apply();
    }

    public static void Show()
    {
        sActive = true;
        Apply();
    }

    /// <summary>
    /// Shows the mask with a line saying what is awaited (null: none).
    /// </summary>
    public static void Show(string message)
    {
        Show();
        if (sInstance != null && sInstance.m_Message != null)
            sInstance.m_Message.text = message != null ? message : string.Empty;
    }

    public static void Hide()
    {
        sActive = false;
        Apply();
    }

    static void Apply()
    {
        if (sInstance != null && sInstance.m_Mask != null)
            sInstance.m_Mask.SetActive(sActive);
    }
}
