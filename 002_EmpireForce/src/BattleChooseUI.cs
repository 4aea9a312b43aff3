using UnityEngine;

/// <summary>
/// The window where the player picks a kind of battle (match, city war, PvP …).
/// </summary>
public class BattleChooseUI : CocUIBase
{
    public static BattleChooseUI instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Leaves the window as the chosen battle starts (by SendMessage, withAnim as given).
    /// </summary>
    void Close(bool withAnim)
    {
        if (!withAnim)
            m_AnimTime = 0f;
        base.Close();
    }
}
