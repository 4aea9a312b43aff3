using System;

/// <summary>
/// The aurora skill: a ball of light that hits everything around where it lands.
/// </summary>
[Serializable]
public class AuroraPredefinedData
{
	public float triggerTime;	// 触发时间
	public float speed;			// 飞行速度

	/// <summary>
	/// Entries by zero-based hero level; the last entry serves every level past the table.
	/// </summary>
	public AuroraUpgradePredefinedData[] upgradeData;			// 各等级数据

	/// <summary>
	/// The entry for a zero-based level; levels past the table use its last entry, and a level
	/// below 0 the first.
	/// </summary>
	public AuroraUpgradePredefinedData GetUpgradeData(int level)
	{
		if (level >= upgradeData.Length)
			return upgradeData[upgradeData.Length - 1];
		if (level < 0)
			return upgradeData[0];
		return upgradeData[level];
	}
}
