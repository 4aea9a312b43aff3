using System.Collections;
using UnityEngine;
using EZProtocol;

/// <summary>
/// A troop card of the send-soldiers window: one kind of the player's stored troops and how many
/// of them are picked to go to the member who asked.
/// </summary>
public class SendSelectSoldier : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Count;

    ArmyData mData;
    int mSelected;

    public void Init(ArmyData data, int selected)
    {
        mData = data;
        mSelected = Mathf.Clamp(selected, 0, data.num);
        m_Icon.spriteName = EFUtility.GetAvatarPredefinedData().GetData((EFObjectID)data.avatar_id).name;
        m_Count.text = mSelected + "/" + data.num;
    }

    /// <summary>
    /// The picked troops as the server takes them: [avatar_id, level, num, housing room they fill].
    /// </summary>
    public ArrayList SendData
    {
        get
        {
            AvatarBasePredefinedData pre = EFUtility.GetAvatarPredefinedData().GetData((EFObjectID)mData.avatar_id);
            int space = pre != null && pre.housingSpace > 0 ? pre.housingSpace : 1;
            ArrayList row = new ArrayList();
            row.Add(mData.avatar_id);
            row.Add(mData.level);
            row.Add(mSelected);
            row.Add(mSelected * space);
            ArrayList list = new ArrayList();
            list.Add(row);
            return list;
        }
    }
}
