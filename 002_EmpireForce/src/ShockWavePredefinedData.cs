using System;

/// <summary>
/// The shock wave skill: a wave that runs a distance from the hero and pushes targets back.
/// </summary>
[Serializable]
public class ShockWavePredefinedData
{
	public float triggerTime;	// 触发时间
	public float totalTime;		// 持续时间
	public float attackRange;	// 攻击范围
	public float speed;			// 移动速度
	public float distance;		// 移动距离

	/// <summary>
	/// Entries by zero-based hero level; the last entry serves every level past the table.
	/// </summary>
	public ShockWaveUpgradePredefinedData[] upgradeData;			// 各等级数据

	/// <summary>
	/// The entry for a zero-based level; levels past the table use its last entry, and a level
	/// below 0 the first.
	/// </summary>
	public ShockWaveUpgradePredefinedData GetUpgradeData(int level)
	{
		if (level >= upgradeData.Length)
			return upgradeData[upgradeData.Length - 1];
		if (level < 0)
			return upgradeData[0];
		return upgradeData[level];
	}
}
