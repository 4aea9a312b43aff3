using System;

/// <summary>
/// An item a hero wears: the body part and the mesh shown there, and the suit it belongs to.
/// </summary>
[Serializable]
public class EquipmentConfig : ItemConfig
{
	public EConfig.Parts	part;					// 部位
	public string			equipName;				// 外装模型名
	public int				suit;					// 套装编号, 0 为无
}
