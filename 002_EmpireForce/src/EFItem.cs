using System;

/// <summary>
/// One item of the gem shop: its price, how long its effect lasts and how long until it may be
/// bought again; lastBuyTime and isDirty are the player's state.
/// </summary>
[Serializable]
public class EFItem
{
	public EFObjectID	objectID;			// 编号 (6000 到 6050)
	public CWorseInt	price;				// 宝石价格
	public CWorseInt	effectTime;			// 效果持续秒数
	public CWorseInt	coolDownTime;		// 再次购买的冷却秒数

	[NonSerialized]
	public int lastBuyTime;					// 上次购买的服务器时间
	[NonSerialized]
	public bool isDirty;					// 已购买, 等待发给服务器
}
