using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items sold for gems in the game (shields and the like) together with the player's
/// purchase state of each, which the server reply and the buys fill in.
/// </summary>
public class ItemPredefinedData : ScriptableObject
{
	static ItemPredefinedData sInstance;
	public static ItemPredefinedData Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<ItemPredefinedData>("Item");
			return sInstance;
		}
	}

	public EFItem[] itemData;

	Dictionary<EFObjectID, EFItem> mDict;

	/// <summary>
	/// Clears the purchase state of every item; the table itself stays.
	/// </summary>
	public void Init()
	{
		if (itemData == null)
			return;
		for (int i = 0; i < itemData.Length; i++)
		{
			itemData[i].lastBuyTime = 0;
			itemData[i].isDirty = false;
		}
	}

	/// <summary>
	/// Unknown ids give null.
	/// </summary>
	public EFItem GetItemData(EFObjectID objectID)
	{
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, EFItem>();
			if (itemData != null)
			{
				foreach (EFItem item in itemData)
					mDict[item.objectID] = item;
			}
		}
		EFItem data;
		if (mDict.TryGetValue(objectID, out data))
			return data;
		return null;
	}
}
