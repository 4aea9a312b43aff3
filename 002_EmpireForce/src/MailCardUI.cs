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
        // Each resource a gift mail holds (its attach) is shown framed as the welfare rewards are: the
        // first in the prefab's block, the others in copies of it beside it.
        int gifts = data.GiftId != null ? data.GiftId.Length : 0;
        m_Gift.gameObject.SetActive(gifts > 0);
        for (int i = 0; i < gifts; i++)
        {
            SystemGiftBlockUI block = i == 0 ? m_Gift : Instantiate(m_Gift, m_Gift.transform.parent);
            block.Init(data.GiftId[i], (int)data.GiftCount[i], data.GiftId[i] == EFObjectID.GID_DIAMOND ? EConfig.QType.orange : data.GiftId[i] == EFObjectID.GID_RED ? EConfig.QType.purple : EConfig.QType.blue);
        }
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
