using System.Text;
using UnityEngine;
using EZProtocol;

/// <summary>
/// Inbox card for a gift mail: its message, its gift and the items it holds; the read button collects it.
/// </summary>
public class MailCardUI : InboxCardUI
{
    // Wired in the prefab.
    public UILabel m_Message;
    public UILabel m_Gifts;
    public SystemGiftBlockUI m_Gift;

    EmpireAndRankUI mMessageReceiver;
    EFMailData.SystemGift mData;

    public void Init(EmpireAndRankUI root, EFMailData.SystemGift data)
    {
        mMessageReceiver = root;
        mData = data;
        m_Message.text = data.Message;
        // A gift mail holds one resource (its attach), shown framed as the welfare rewards are.
        bool gift = data.GiftId != null && data.GiftId.Length > 0;
        m_Gift.gameObject.SetActive(gift);
        if (gift)
            m_Gift.Init(data.GiftId[0], (int)data.GiftCount[0], data.GiftId[0] == EFObjectID.GID_DIAMOND ? EConfig.QType.orange : data.GiftId[0] == EFObjectID.GID_RED ? EConfig.QType.purple : EConfig.QType.blue);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Items.Length; i++)
            sb.Append(data.Items[i].item_code).Append(" x").Append(data.Items[i].stack).Append('\n');
        m_Gifts.text = sb.ToString().TrimEnd('\n');
    }

    void OnReadClick()
    {
        mMessageReceiver.SendMessage("OnReadMail", mData.MailId);
    }
}
