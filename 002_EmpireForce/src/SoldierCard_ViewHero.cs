using UnityEngine;
using EZProtocol;

/// <summary>
/// A hero's card in the army overview.
/// </summary>
public class SoldierCard_ViewHero : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Level;

    public void Init(EFObjectID id, int level)
    {
        m_Icon.spriteName = id.ToString().Replace("HID_", string.Empty);
        m_Level.text = level.ToString();
    }
}
