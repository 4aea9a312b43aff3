using UnityEngine;

/// <summary>
/// The window for sending a shop gift to another player; it shows the gems the player has left.
/// </summary>
public class SendGiftUI : MonoBehaviour
{
    public static SendGiftUI instance;

    // Wired in the scene.
    public UILabel m_Gem;

    void Awake()
    {
        instance = this;
    }

    public void RefreshGem()
    {
        m_Gem.text = XCPlayerManager.instance.Player.GetGem().ToString();
    }
}
