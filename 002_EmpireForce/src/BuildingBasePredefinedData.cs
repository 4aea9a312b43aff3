using System;

/// <summary>
/// One building kind: its name key, footprint and its levels.
/// </summary>
[Serializable]
public class BuildingBasePredefinedData
{
	public EFObjectID			id;						// 编号
	public string				name;					// 名称(文字键)
	public int					width;					// 占地格数(边长)
	public float				uiYOffset;				// UI Y偏移

	/// <summary>
	/// One entry per level, level 1 first.
	/// </summary>
	public BuildingUpgradePredefinedData[] upgradeData;	// 各等级数据
}
