using UnityEngine;
using EZProtocol;

/// <summary>
/// A card of the army overview: a troop, spell or the allies in the castle, with count and level.
/// </summary>
public class SoldierCard_View : MonoBehaviour
{
    public enum CardType
    {
        Solider,
        Spell,
        Castle
    }

    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Count;
    public UILabel m_Level;

    public void Init(EFObjectID id, int count, int level, CardType type)
    {
        switch (type)
        {
            case CardType.Spell:
                m_Icon.spriteName = EFUtility.GetTemplePreData().GetData(id).iconName;
                break;
            default:
                m_Icon.spriteName = EFUtility.GetAvatarPredefinedData().GetData(id).name;
                break;
        }
        m_Count.text = "x" + count;
        m_Level.text = level.ToString();
    }
}
