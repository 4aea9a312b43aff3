using System;

/// <summary>
/// A suit of equipment: wearing needCount of its pieces gives the benefits.
/// </summary>
[Serializable]
public class SuitConfig
{
	public int					suit;					// 套装编号
	public int					needCount;				// 需要的件数
	public ItemEnhanceConfig[]	benefits;				// 套装加成
}
