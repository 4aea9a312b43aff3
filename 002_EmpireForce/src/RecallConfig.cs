using System;

/// <summary>
/// An item that lets a hero call troops in battle: which troop, at what level, how often; the
/// count is enhance_cfgs[0] at the item's level.
/// </summary>
[Serializable]
public class RecallConfig : ItemConfig
{
	public EFObjectID		objectID;				// 召唤的士兵
	public CWorseInt		objectLevel;			// 士兵等级
	public CWorseInt		cooldownTime;			// 召唤间隔(秒)

	[NonSerialized]
	public int				itemLevel;				// 装备者身上物品的等级
}
