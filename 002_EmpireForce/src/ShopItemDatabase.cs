using System;
using UnityEngine;

/// <summary>
/// The gem shop: the gem packs sold for money through the phone SDK.
/// </summary>
public class ShopItemDatabase : ScriptableObject
{
	/// <summary>
	/// One gem pack; the prices are in the store's currency.
	/// </summary>
	[Serializable]
	public class ItemTreasure
	{
		public EFObjectID	Id;					// 编号 (6000 到 6050)
		public string		Name;				// 商品名
		public float		orgSale;			// 原价
		public float		nowSale;			// 现价
	}

	static ShopItemDatabase sInstance;
	public static ShopItemDatabase Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<ShopItemDatabase>("ShopItem");
			return sInstance;
		}
	}

	public ItemTreasure[] treasures;
}
