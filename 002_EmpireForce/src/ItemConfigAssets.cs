using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The configuration of every item kind (equipment, recall and skill items, souls, potions) and
/// the equipment suits.
/// </summary>
public class ItemConfigAssets : ScriptableObject
{
	static ItemConfigAssets sInstance;
	public static ItemConfigAssets Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<ItemConfigAssets>("ItemConfig");
			return sInstance;
		}
	}

	public EquipmentConfig[] equipments;
	public RecallConfig[] recalls;
	public SkillConfig[] skills;
	public ItemConfig[] others;				// 英雄之魂, 药水等
	public SuitConfig[] suits;

	Dictionary<string, ItemConfig> mDict;

	/// <summary>
	/// Unknown codes give null.
	/// </summary>
	public ItemConfig GetConfig(string itemCode)
	{
		if (mDict == null)
		{
			mDict = new Dictionary<string, ItemConfig>();
			Add(equipments);
			Add(recalls);
			Add(skills);
			Add(others);
		}
		ItemConfig config;
		if (itemCode != null && mDict.TryGetValue(itemCode, out config))
			return config;
		return null;
	}

	/// <summary>
	/// Unknown suits give null.
	/// </summary>
	public SuitConfig GetSuit(int suit)
	{
		if (suits == null)
			return null;
		for (int i = 0; i < suits.Length; i++)
		{
			if (suits[i].suit == suit)
				return suits[i];
		}
		return null;
	}

	void Add(ItemConfig[] configs)
	{
		if (configs == null)
			return;
		for (int i = 0; i < configs.Length; i++)
			mDict[configs[i].item_code] = configs[i];
	}
}
