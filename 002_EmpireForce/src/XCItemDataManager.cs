using System;
using System.Collections;
using System.Collections.Generic;
using EmpireForce;

/// <summary>
/// The player's items (equipment, recall and skill items, potions) and heroes as the server
/// reports them; item lists arrive as [{item_guid, item_code, stack, level, position}].
/// </summary>
public class XCItemDataManager
{
    /// <summary>
    /// What the player owns: the bag and the heroes.
    /// </summary>
    public class SelfItemData
    {
        public List<Item> items = new List<Item>();
        public List<HeroData> heros = new List<HeroData>();

        public Item getItemByGuid(string guid)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].item_guid == guid)
                    return items[i];
            }
            return null;
        }
    }

    private static XCItemDataManager _instance;
    public static XCItemDataManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCItemDataManager();
            return _instance;
        }
    }

    public SelfItemData SelfData = new SelfItemData();

    /// <summary>
    /// Items of a reply (an array of item objects; null or anything else gives none).
    /// </summary>
    public List<Item> deserializeItems(object data)
    {
        List<Item> list = new List<Item>();
        ArrayList array = data as ArrayList;
        if (array == null)
            return list;
        for (int i = 0; i < array.Count; i++)
        {
            Hashtable h = array[i] as Hashtable;
            if (h == null)
                continue;
            list.Add(ToItem(h));
        }
        return list;
    }

    /// <summary>
    /// Equipment (an item whose configuration is an EquipmentConfig) comes as Equipment, with the
    /// end time of its refine glow ("rif") when it has one.
    /// </summary>
    static Item ToItem(Hashtable h)
    {
        string code = Convert.ToString(h["item_code"]);
        ItemConfig config = ItemConfigAssets.Instance != null ? ItemConfigAssets.Instance.GetConfig(code) : null;
        Item item;
        if (config is EquipmentConfig)
        {
            Equipment equipment = new Equipment();
            if (h.ContainsKey("rif"))
                equipment.rif = Convert.ToInt64(h["rif"]);
            item = equipment;
        }
        else
        {
            item = new Item();
        }
        item.item_guid = Convert.ToString(h["item_guid"]);
        item.item_code = code;
        if (h.ContainsKey("stack"))
            item.stack = Convert.ToInt32(h["stack"]);
        if (h.ContainsKey("level"))
            item.level = Convert.ToInt32(h["level"]);
        if (h.ContainsKey("position"))
            item.position = Convert.ToInt32(h["position"]);
        item.ItCf = config;
        item.Benefits = BenefitsOf(item);
        return item;
    }

    /// <summary>
    /// What an item of its level raises: each enhance entry's value plus its per-level raise.
    /// </summary>
    static List<Item.Benefit> BenefitsOf(Item item)
    {
        List<Item.Benefit> list = new List<Item.Benefit>();
        if (item.ItCf == null || item.ItCf.enhance_cfgs == null)
            return list;
        for (int i = 0; i < item.ItCf.enhance_cfgs.Length; i++)
        {
            ItemEnhanceConfig c = item.ItCf.enhance_cfgs[i];
            list.Add(new Item.Benefit(c.att, c.val, c.upgradeVal * item.level));
        }
        return list;
    }

    /// <summary>
    /// The player's own item of that guid, or fallback when the player has none.
    /// </summary>
    public Item getItemByGuid(string guid, Item fallback)
    {
        Item item = SelfData.getItemByGuid(guid);
        return item != null ? item : fallback;
    }

    /// <summary>
    /// How many of an item code the player holds, over all stacks.
    /// </summary>
    public int GetItemCount(string itemCode)
    {
        int n = 0;
        for (int i = 0; i < SelfData.items.Count; i++)
        {
            if (SelfData.items[i].item_code == itemCode)
                n += SelfData.items[i].stack;
        }
        return n;
    }

    /// <summary>
    /// The first stack of an item code the player holds, or null.
    /// </summary>
    public Item GetItemByCode(string itemCode)
    {
        for (int i = 0; i < SelfData.items.Count; i++)
        {
            if (SelfData.items[i].item_code == itemCode)
                return SelfData.items[i];
        }
        return null;
    }

    /// <summary>
    /// How many hero recovery potions the player holds, of every kind.
    /// </summary>
    public int GetBloodItemAllCount()
    {
        int n = 0;
        for (int i = 0; i < SelfData.items.Count; i++)
        {
            Item item = SelfData.items[i];
            if (item.ItCf != null && item.ItCf.isBlood)
                n += item.stack;
        }
        return n;
    }

    /// <summary>
    /// A received item joins the bag: onto the stack of the same guid, or as a new stack.
    /// </summary>
    public void setRecvItem(Item item)
    {
        Item held = SelfData.getItemByGuid(item.item_guid);
        if (held != null)
            held.stack += item.stack;
        else
            SelfData.items.Add(item);
    }

    /// <summary>
    /// Battle rewards: the server reports each rewarded item with its new stack, which replaces
    /// the held one.
    /// </summary>
    public void RecieveRewardItem(List<Item> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Item held = SelfData.getItemByGuid(items[i].item_guid);
            if (held != null)
                held.stack = items[i].stack;
            else
                SelfData.items.Add(items[i]);
        }
    }

    /// <summary>
    /// Suit bonuses of what a hero wears: every suit worn with at least its needed number of
    /// pieces adds its benefits once.
    /// </summary>
    public List<Item.Benefit> GetSuitBenefitConfig(List<Item> equipment)
    {
        List<Item.Benefit> list = new List<Item.Benefit>();
        if (equipment == null || ItemConfigAssets.Instance == null)
            return list;
        Dictionary<int, int> counts = new Dictionary<int, int>();
        for (int i = 0; i < equipment.Count; i++)
        {
            EquipmentConfig eq = equipment[i] != null ? equipment[i].ItCf as EquipmentConfig : null;
            if (eq == null || eq.suit == 0)
                continue;
            int n;
            counts.TryGetValue(eq.suit, out n);
            counts[eq.suit] = n + 1;
        }
        foreach (KeyValuePair<int, int> pair in counts)
        {
            SuitConfig suit = ItemConfigAssets.Instance.GetSuit(pair.Key);
            if (suit == null || pair.Value < suit.needCount || suit.benefits == null)
                continue;
            for (int i = 0; i < suit.benefits.Length; i++)
                list.Add(new Item.Benefit(suit.benefits[i].att, suit.benefits[i].val, 0f));
        }
        return list;
    }

    /// <summary>
    /// Loot of a reward reply, to show; it joins the bag as well.
    /// </summary>
    public static List<Item> CollectLoots(ArrayList loots)
    {
        List<Item> items = Instance.deserializeItems(loots);
        for (int i = 0; i < items.Count; i++)
            Instance.setRecvItem(items[i]);
        return items;
    }

    /// <summary>
    /// The loot of a reply (its "items"), which joins the bag; the reply may carry none.
    /// </summary>
    public static List<Item> CollectLoots(WWWMessage reply)
    {
        if (reply.RecvData == null)
            return new List<Item>();
        return CollectLoots(reply.RecvData["items"] as ArrayList);
    }
}
