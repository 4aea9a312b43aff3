using System;

/// <summary>
/// One level of ChainLightningPredefData; the chance of a level is probability + (level - 1) * upProbability.
/// </summary>
[Serializable]
public class ChainLightningUpgradePredefData
{
	public int lightCount;		// 跳跃次数
	public float probability;	// 触发概率(%)
	public float upProbability;	// 概率递升
}
