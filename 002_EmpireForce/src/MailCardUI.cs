using System.Text;
using UnityEngine;

/// <summary>
/// Inbox card for a gift mail: its message and what it holds; the read button collects it.
/// </summary>
public class MailCardUI : InboxCardUI
{
    // Wired in the prefab.
    public UILabel m_Message;
    public UILabel m_Gifts;

    EmpireAndRankUI mMessageReceiver;
    EFMailData.SystemGift mData;

    public void Init(EmpireAndRankUI root, EFMailData.SystemGift data)
    {
        mMessageReceiver = root;
        mData = data;
        m_Message.text = data.Message;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; data.GiftId != null && i < data.GiftId.Length; i++)
            sb.Append(COCLocalization.L.GetString(data.GiftId[i].ToString())).Append(" x").Append((int)data.GiftCount[i]).Append('\n');
        for (int i = 0; i < data.Items.Length; i++)
            sb.Append(data.Items[i].item_code).Append(" x").Append(data.Items[i].stack).Append('\n');
        m_Gifts.text = sb.ToString().TrimEnd('\n');
    }

    void OnReadClick()
    {
        mMessageReceiver.SendMessage("OnReadMail", mData.MailId);
    }
}
