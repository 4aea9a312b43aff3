using System;

/// <summary>
/// One decoration kind: its name key and footprint.
/// </summary>
[Serializable]
public class DecorationBasePreData
{
	public EFObjectID			id;						// 编号
	public string				name;					// 名称(文字键)
	public int					width;					// 占地格数(边长)
}
