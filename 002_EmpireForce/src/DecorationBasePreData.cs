using System;

/// <summary>
/// One decoration kind: its name key, footprint, price and the benefit it gives the base.
/// </summary>
[Serializable]
public class DecorationBasePreData
{
	public EFObjectID			id;						// 编号
	public string				name;					// 名称(文字键)
	public int					width;					// 占地格数(边长)
	public Resource				buildResource;			// 购买资源类型
	public CWorseInt			buildCost;				// 购买费用
	public DecorationBinefitData binefit;				// 带来的加成
}
