using System;

/// <summary>
/// The configuration of one item kind, found by its code. The fourth character of the code tells
/// the slot of a neck item (2 wing, 3 shield, 4 panda).
/// </summary>
[Serializable]
public class ItemConfig
{
	public string				item_code;				// 物品编码
	public string				name;					// 名称(文字键)
	public string				sprite;					// 图标, 武器的模型名
	public EConfig.QType		quality;				// 品质
	public bool					isBlood;				// 英雄恢复药水

	/// <summary>
	/// The attributes the item raises: val at level 0 plus upgradeVal per level.
	/// </summary>
	public ItemEnhanceConfig[]	enhance_cfgs;
}
