using UnityEngine;
using EZProtocol;

/// <summary>
/// One resource gift shown in a reward list: its icon in a frame of the given quality, and the
/// amount.
/// </summary>
public class SystemGiftBlockUI : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UISprite m_Frame;
    public UILabel m_Count;

    public void Init(EFObjectID giftId, int num, EConfig.QType quality)
    {
        m_Icon.spriteName = giftId.ToString();
        m_Frame.spriteName = "Frame_" + quality.ToString();
        m_Count.text = num.ToString();
    }
}
