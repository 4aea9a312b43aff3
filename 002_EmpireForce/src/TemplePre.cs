using System;
using COCLocalization;

/// <summary>
/// One spell: where and how it is made, its area and its levels.
/// </summary>
[Serializable]
public class TemplePre
{
	public EFObjectID			magicID;				// 编号
	public string				m_IconName;				// 图标
	public bool					isOpen;					// 开放
	public CWorseInt			m_HousingSpace;			// 占用空间
	public CWorseInt			m_TrainingTime;			// 制造时间(秒)
	public CWorseInt			templeLevel;			// 神殿级别
	public Resource				trainingResource;		// 制造资源类型
	public Resource				upgradeResource;		// 升级资源类型
	public CWorseFloat			range;					// 作用范围

	/// <summary>
	/// One entry per level, level 1 first.
	/// </summary>
	public TempleUpgradeData[]	upgradeData;			// 各等级数据

	public string iconName { get { return m_IconName; } }
	public int housingSpace { get { return m_HousingSpace; } }
	public int trainingDur { get { return m_TrainingTime; } }
	public string constructName { get { return L.BN_Temple; } }
}
