using System;

/// <summary>
/// One level of a building. The fields that do not fit a kind are 0, e.g. capacity for a tower.
/// </summary>
[Serializable]
public class BuildingUpgradePredefinedData
{
	public CWorseInt	m_UpgradeTimeDay = 0;	// 升级时间 (the home city's upgrade bar runs over it)
	public CWorseInt	m_UpgradeTimeHour = 0;
	public CWorseInt	m_UpgradeTimeMinute = 0;
	public CWorseInt	hitPoints;				// 生命值
	public CWorseInt	capacity;				// 存储量或人口容积
	public CWorseInt	productionPerHour;		// 每小时产量
	public CWorseInt	attackValue;			// 攻击
	public CWorseFloat	attackRange;			// 攻击范围
	public CWorseFloat	attackInterval;			// 攻击间隔
}
