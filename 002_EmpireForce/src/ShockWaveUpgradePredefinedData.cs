using System;

/// <summary>
/// One level of ShockWavePredefinedData; the chance of a level is probability + (level - 1) * upProbability.
/// </summary>
[Serializable]
public class ShockWaveUpgradePredefinedData
{
	public float probability;	// 触发概率(%)
	public float upProbability;	// 概率递升
}
