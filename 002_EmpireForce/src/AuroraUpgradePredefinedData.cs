using System;

/// <summary>
/// One level of AuroraPredefinedData; the chance of a level is probability + (level - 1) * upProbability.
/// </summary>
[Serializable]
public class AuroraUpgradePredefinedData
{
	public float attackRange;	// 攻击范围
	public float probability;	// 触发概率(%)
	public float upProbability;	// 概率递升
}
