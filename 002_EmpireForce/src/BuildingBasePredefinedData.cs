using System;

/// <summary>
/// One building kind: its name key, footprint, how many the town centre allows and its levels.
/// </summary>
[Serializable]
public class BuildingBasePredefinedData
{
	public EFObjectID			id;						// 编号
	public string				name;					// 名称(文字键)
	public int					width;					// 占地格数(边长)
	public bool					isOpen;					// 开放
	public float				uiYOffset;				// UI Y偏移
	public Resource				upgradeResource;		// 建造及升级资源类型

	/// <summary>
	/// How many may stand at each town centre level, level 1 first.
	/// </summary>
	public CWorseInt[]			maxCount;				// 数量上限

	/// <summary>
	/// One entry per level, level 1 first.
	/// </summary>
	public BuildingUpgradePredefinedData[] upgradeData;	// 各等级数据
}
