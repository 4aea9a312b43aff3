using System;

/// <summary>
/// The tornado skill: a whirl that travels out from the hero.
/// </summary>
[Serializable]
public class TornadoPredefinedData
{
	public float triggerTime;	// 触发时间
	public float speed;			// 移动速度

	/// <summary>
	/// Entries by zero-based hero level; the last entry serves every level past the table.
	/// </summary>
	public TornadoUpgradePredefinedData[] upgradeData;			// 各等级数据

	/// <summary>
	/// The entry for a zero-based level; levels past the table use its last entry, and a level
	/// below 0 the first.
	/// </summary>
	public TornadoUpgradePredefinedData GetUpgradeData(int level)
	{
		if (level >= upgradeData.Length)
			return upgradeData[upgradeData.Length - 1];
		if (level < 0)
			return upgradeData[0];
		return upgradeData[level];
	}
}
