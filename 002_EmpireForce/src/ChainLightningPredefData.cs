using System;

/// <summary>
/// The chain lightning skill: a bolt that jumps from target to target.
/// </summary>
[Serializable]
public class ChainLightningPredefData
{
	public float triggerTime;	// 触发时间
	public float totalTime;		// 持续时间

	/// <summary>
	/// Entries by zero-based hero level; the last entry serves every level past the table.
	/// </summary>
	public ChainLightningUpgradePredefData[] upgradeData;			// 各等级数据

	/// <summary>
	/// The entry for a zero-based level; levels past the table use its last entry, and a level
	/// below 0 the first.
	/// </summary>
	public ChainLightningUpgradePredefData GetUpgradeData(int level)
	{
		if (level >= upgradeData.Length)
			return upgradeData[upgradeData.Length - 1];
		if (level < 0)
			return upgradeData[0];
		return upgradeData[level];
	}
}
