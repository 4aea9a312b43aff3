using System;

/// <summary>
/// One obstacle kind: its name key, footprint and what clearing it costs and gives.
/// </summary>
[Serializable]
public class NaturalBasePredefinedData
{
	public EFObjectID			id;						// 编号
	public string				name;					// 名称(文字键)
	public int					width;					// 占地格数(边长)
	public Resource				removeResource;			// 清除资源类型
	public CWorseInt			removeCost;				// 清除费用
	public CWorseInt			removeTime;				// 清除秒数
	public CWorseInt			experience;				// 清除得到的经验
}
