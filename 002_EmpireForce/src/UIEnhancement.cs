using UnityEngine;
using EZProtocol;

/// <summary>
/// The equipment enhancement window: the hero whose equipment is shown is picked from the hero
/// slots.
/// </summary>
public class UIEnhancement : MonoBehaviour
{
    public static UIEnhancement sInstance;

    // Wired in the prefab.
    public UILabel m_HeroName;
    public UILabel m_Equipment;
    public HeroEnhanceSlot[] m_HeroSlots;


    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Opened, the slots take the player's heroes in hero order; the slots left stay empty.
    /// </summary>
    void OnEnable()
    {
        int n = 0;
        foreach (EFObjectID id in EFUtility.GetHeroPreData().GetDict().Keys)
        {
            if (n < m_HeroSlots.Length && XCPlayerManager.instance.Player.heroDict.ContainsKey(id))
                m_HeroSlots[n++].Init(id);
        }
        for (; n < m_HeroSlots.Length; n++)
            m_HeroSlots[n].Init(EFObjectID.ID_None);
    }

    /// <summary>
    /// Shows what the hero wears.
    /// </summary>
    public void SelectHeroEquipment(EFObjectID heroID)
    {
        m_HeroName.text = COCLocalization.L.GetString(heroID.ToString().Replace("HID_", "HM_"));
        HeroData hero;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (XCPlayerManager.instance.Player.heroDict.TryGetValue(heroID, out hero))
        {
            for (int i = 0; i < hero.equipment_list.Count; i++)
            {
                EmpireForce.Item item = hero.equipment_list[i];
                if (item == null)
                    continue;
                if (sb.Length > 0)
                    sb.Append('\n');
                sb.Append(item.ItCf != null ? COCLocalization.L.GetString(item.ItCf.name) : item.item_code).Append(" +").Append(item.level);
            }
        }
        m_Equipment.text = sb.ToString();
    }
}
