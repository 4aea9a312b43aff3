using System;

/// <summary>
/// One hero: how it fights, its skill, the soul item that unlocks it and its stats per star.
/// </summary>
[Serializable]
public class HeroBasePredefinedData
{
	[Serializable]
	public class HeroInfo
	{
		// 0 to 10, the bars of the hero card
		public int attackInfo;
		public int defenceInfo;
		public int skillInfo;
		public int dexInfo;
	}

	[Serializable]
	public class UnlockAndUpInfo
	{
		public string itemCode;					// 英雄之魂的物品编码
		public CWorseInt[] itemNum;				// 解锁及各次升星所需数量
	}

	public EFObjectID			id;						// 编号
	public float				uiYOffset;				// UI Y偏移
	public float				movementSpeed;			// 行进速度

	public CWorseFloat			attackRange;			// 攻击范围
	public CWorseFloat			attackInterval;			// 攻击间隔
	public float				attackTriggerTime;		// 攻击触发时间
	public CWorseFloat			areaAttackRange;		// 范围攻击大小
	public CWorseInt			additionalEffect;		// 特殊效果
	public FavoriteTarget		favoriteTarget;			// 优先攻击
	public Targets				targets;
	public DamageType			damageType;				// 攻击类型
	public ArmyType				armyType;
	public float				flightHeight;			// 飞行高度
	public bool					shakeCamera;			// 震动镜头

	public EFSkillID			skillID;				// 技能

	public HeroInfo				heroInfo;
	public UnlockAndUpInfo		unlockAndUpInfo;

	/// <summary>
	/// Rows by star and level tier: a row serves its star for levels up to its limitLevel.
	/// </summary>
	public HeroUpgradePredefinedData[] upgradeData;

	/// <summary>
	/// The soul items needed at a step: step 0 unlocks the hero, step n raises it to star n + 1.
	/// A step past the table gives 0.
	/// </summary>
	public int GetUnlockData(int step)
	{
		if (unlockAndUpInfo == null || unlockAndUpInfo.itemNum == null || step < 0 || step >= unlockAndUpInfo.itemNum.Length)
			return 0;
		return unlockAndUpInfo.itemNum[step];
	}

	/// <summary>
	/// The row for the star (the highest star in the table at or below it, or the lowest star
	/// when it is below all) whose limitLevel is at least levelIndex + 1; past the last tier the
	/// star's last row.
	/// </summary>
	public HeroUpgradePredefinedData GetUpgradeData(int levelIndex, int star)
	{
		int useStar = int.MinValue;
		int lowestStar = int.MaxValue;
		for (int i = 0; i < upgradeData.Length; i++)
		{
			int s = upgradeData[i].star;
			if (s <= star && s > useStar)
				useStar = s;
			if (s < lowestStar)
				lowestStar = s;
		}
		if (useStar == int.MinValue)
			useStar = lowestStar;

		HeroUpgradePredefinedData last = null;
		for (int i = 0; i < upgradeData.Length; i++)
		{
			if (upgradeData[i].star != useStar)
				continue;
			if (levelIndex + 1 <= upgradeData[i].limitLevel)
				return upgradeData[i];
			last = upgradeData[i];
		}
		return last;
	}
}
