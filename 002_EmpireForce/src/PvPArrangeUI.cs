using UnityEngine;

/// <summary>
/// The PvP formation window, where heroes are placed for arena and war battles.
/// </summary>
public class PvPArrangeUI : CocUIBase
{
    public static PvPArrangeUI instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the window (withAnim: with its opening animation).
    /// </summary>
    public void Show(bool withAnim)
    {
        Open(withAnim);
    }
}
