using UnityEngine;

/// <summary>
/// The window for sending a shop gift to another player; it shows the gems the player has left.
/// Its opener names the player and the gift (the chat's player menu, not part of this client).
/// </summary>
public class SendGiftUI : MonoBehaviour
{
    public static SendGiftUI instance;

    // Wired in the scene.
    public UILabel m_Gem;

    private string mReceiverId;
    private EFObjectID mShopCode;

    void Awake()
    {
        instance = this;
    }

    public void Open(string receiverId, EFObjectID shopCode)
    {
        mReceiverId = receiverId;
        mShopCode = shopCode;
        gameObject.SetActive(true);
        RefreshGem();
    }

    void OnSendClick()
    {
        EvtSendGift send = new EvtSendGift();
        send.setData(mReceiverId, mShopCode);
        WorseAgent.PushMessage(send);
    }

    public void RefreshGem()
    {
        m_Gem.text = XCPlayerManager.instance.Player.GetGem().ToString();
    }
}
