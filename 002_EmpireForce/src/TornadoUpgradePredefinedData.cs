using System;

/// <summary>
/// One level of TornadoPredefinedData; the chance of a level is probability + (level - 1) * upProbability.
/// </summary>
[Serializable]
public class TornadoUpgradePredefinedData
{
	public float attackRange;	// 攻击范围
	public float attackDistance;	// 扫过的角度(弧度)
	public float probability;	// 触发概率(%)
	public float upProbability;	// 概率递升
}
