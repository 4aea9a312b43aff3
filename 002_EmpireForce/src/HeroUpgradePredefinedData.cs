using System;

/// <summary>
/// A hero's stats for one star and level tier: a stat at level n is its base plus (n - 1) times
/// its growth (the up... field).
/// </summary>
[Serializable]
public class HeroUpgradePredefinedData
{
	public int					star;					// 星级
	public CWorseInt			limitLevel;				// 等级上限

	public CWorseInt			hitPoints;				// 生命值
	public CWorseFloat			upHitPoints;
	public CWorseInt			attackValue;			// 攻击
	public CWorseFloat			upAttackValue;
	public CWorseInt			armorValue;				// 防御
	public CWorseFloat			upArmorValue;
	public CWorseInt			skillValue;				// 技能伤害
	public CWorseFloat			upSkillValue;
	public CWorseInt			hitRate;				// 命中
	public CWorseFloat			upHitRate;
	public CWorseInt			dodgeRate;				// 闪避
	public CWorseFloat			upDodgeRate;
	public CWorseInt			crtRate;				// 暴击率
	public CWorseFloat			upCrtRate;
	public CWorseInt			crtDPercent;			// 暴击伤害百分比
	public CWorseFloat			upCrtDPercent;
	public CWorseFloat			recoverPercent;			// 恢复时间
	public CWorseFloat			upRecoverPercent;
}
