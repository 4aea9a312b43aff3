using System;

/// <summary>
/// One item of the gem shop and the player's state of it: when it was last bought, and whether a
/// buy still waits to be sent to the server.
/// </summary>
[Serializable]
public class EFItem
{
	public EFObjectID	objectID;			// 编号 (6000 到 6050)

	[NonSerialized]
	public int lastBuyTime;					// 上次购买的服务器时间
	[NonSerialized]
	public bool isDirty;					// 已购买, 等待发给服务器
}
