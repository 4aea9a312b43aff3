using UnityEngine;

/// <summary>
/// Offers to pay with gems for what the player lacks (resources, time).
/// </summary>
public class GemPromptBox : CocUIBase
{
    // Wired in the scene.
    public UILabel m_Message;
    public UILabel m_GemCount;

    public void OnClickClose()
    {
        Close();
    }
}
