using System;

/// <summary>
/// One level of a spell: its effect (damage, or seconds of freezing for the ice spell) and costs.
/// </summary>
[Serializable]
public class TempleUpgradeData
{
	public CWorseInt			laboratoryLevel;		// 实验室级别
	public CWorseFloat			effectValue;			// 效果值
	public CWorseInt			trainingCost;			// 制造价格
	public CWorseInt			upgradeCost;			// 升级费用

	public CWorseInt m_UpgradeTimeDay = 0;
	public CWorseInt m_UpgradeTimeHour = 0;
	public CWorseInt m_UpgradeTimeMinute = 0;

	public int trainingPrice { get { return trainingCost; } }
	public int upgradeTimeDay { get { return m_UpgradeTimeDay; } }
	public int upgradeTimeHour { get { return m_UpgradeTimeHour; } }
	public int upgradeTimeMinute { get { return m_UpgradeTimeMinute; } }
}
