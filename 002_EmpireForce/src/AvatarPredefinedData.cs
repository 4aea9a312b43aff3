/*
 * Defines static unit data as serialized config. Each unit kind has base stats and an array of
 * per-level upgrade rows. AvatarPredefinedData, a ScriptableObject, holds one base entry per unit
 * field and maps object ids to those entries. Both GetData overloads build the id map lazily from
 * the twelve fields on the first call, so the map holds the field values of that moment. The skill
 * classes at the end pair a skill type and trigger with upgrade rows, chosen by level through a
 * search over limitLevel thresholds.
 */
using System;
using System.Collections.Generic;
using COCLocalization;
using COC.Data;
using UnityEngine;


/// <summary>
/// One level's stats. The CWorseInt fields are exposed through the property names that
/// IArmyUpgradePredata uses, and the int properties rely on CWorseInt converting to int.
/// </summary>
[Serializable]
public class AvatarUpgradePredefinedData : IArmyUpgradePredata
{
	public CWorseInt	laboratoryLevel;				// 实验室级别
	
	public CWorseFloat	movementSpeed;			// 行进速度
	
	public CWorseInt	hitPoints;				// 生命值
	
	public CWorseInt m_AttackValue;
	public CWorseInt attackValue {get{return m_AttackValue;}}
	public CWorseInt m_ArmorValue;
	public CWorseInt armorValue{get{return m_ArmorValue;}}
    
	
	/// <summary>
	/// Upgrade time is split into day, hour and minute parts, each defaulting to 0.
	/// </summary>
	public CWorseInt m_UpgradeTimeDay = 0;
	public int upgradeTimeDay{get{return m_UpgradeTimeDay;}}
	public CWorseInt m_UpgradeTimeHour = 0;
	public int upgradeTimeHour{get{return m_UpgradeTimeHour;}}
	public CWorseInt m_UpgradeTimeMinute = 0;
	public int upgradeTimeMinute{get{return m_UpgradeTimeMinute;}}
	
	public CWorseInt upgradeCost;						// 升级费用
	
	public CWorseInt trainingCost;			// 训练价格
	public int trainingPrice
	{
		// trainingPrice only returns trainingCost under another name.
		get{return trainingCost;}
	}
}

/// <summary>
/// Base stats shared by all levels of one unit kind, exposed through the IArmyBasePredata property
/// names.
/// </summary>
[Serializable]
public class AvatarBasePredefinedData : IArmyBasePredata
{
	public EFObjectID			id;				// 编号
	public string				name;		// 名称
	public float				uiYOffset;				// UI Y偏移
	
	//Serialize int的bug赋值后会变成CWorseInt
	public CWorseInt m_HousingSpace;		// 人口容积

	public bool					isOpen;					// 开放
	/// <summary>
	/// iconName returns name, so renaming a unit also changes its icon key.
	/// </summary>
	public string				iconName {get{return name;}}
	public bool isAvailable {get{return isOpen;}}
	public int housingSpace {get {return m_HousingSpace;}}
	public CWorseInt m_TrainingTime;			// 训练时间
	public int trainingTime {get {return m_TrainingTime;}}
	/// <summary>
	/// trainingTime and trainingDur both return m_TrainingTime.
	/// </summary>
	public int trainingDur {get {return m_TrainingTime;}}
	
	public CWorseInt barrackLevel;			// 兵营级别
	public int constructLevel {get {return barrackLevel;}}
	/// <summary>
	/// constructLevel returns barrackLevel. constructName is the localized barrack name for every
	/// unit.
	/// </summary>
	public string constructName {get {return L.BN_BARRACK;}}
	
	public CWorseFloat			attackRange;					// 攻击范围
	public CWorseFloat			attackInterval;				// 攻击间隔
	public int					attackTriggerFrame;			// 攻击触发帧
	
	public Resource				trainingResource;			// 训练资源类型
	public Resource trainingResType
	{
		get{return trainingResource;}
	}

	public Resource				upgradeResource;			// 升级资源类型
	
	public FavoriteTarget		favoriteTarget;					// 优先攻击
	
	public CWorseInt				additionalEffect;				// 特殊防御   弹飞射程距离或

	public ArmyType				armyType;						// 防御目标
	public Targets				targets;
	public DamageType			damageType;						// 攻击类型

	public CWorseFloat			areaAttackRange;				// 范围攻击大小Dia
	
	public float				flightHeight;					// 飞行高度
	
	public bool					shakeCamera;					// 震动镜头

	/// <summary>
	/// Rows for each level. GetMaxLevel treats the last index as the highest level.
	/// </summary>
	public AvatarUpgradePredefinedData[]	upgradeData;			// 各等级数据
	public IArmyUpgradePredata[] upgradePredata{get{return upgradeData;}}
}

public class AvatarPredefinedData : ScriptableObject
{
	public AvatarBasePredefinedData farmer;
	public AvatarBasePredefinedData worker;
	public AvatarBasePredefinedData footMan;
	public AvatarBasePredefinedData archer;
	public AvatarBasePredefinedData thief;
	public AvatarBasePredefinedData trojan;
	
	public AvatarBasePredefinedData griffin;
	public AvatarBasePredefinedData cavalry;
	public AvatarBasePredefinedData imperian;
	public AvatarBasePredefinedData flamen;
	public AvatarBasePredefinedData jakiro;
	public AvatarBasePredefinedData titan;
	
	/// <summary>
	/// Filled on the first GetData call and never rebuilt afterwards.
	/// </summary>
	Dictionary<EFObjectID, AvatarBasePredefinedData> mDict;
	
	public AvatarBasePredefinedData GetData(EFObjectID objectID)
	{
		if (mDict == null)
		{
			// A unit field left null is stored as null, so a lookup of that id gives the same null
			// as an unknown id.
			mDict = new Dictionary<EFObjectID, AvatarBasePredefinedData>();
			mDict.Add(EFObjectID.AID_Farmer, farmer);
			mDict.Add(EFObjectID.AID_Worker, worker);
			mDict.Add(EFObjectID.AID_Footman, footMan);
			mDict.Add(EFObjectID.AID_Archer, archer);
			mDict.Add(EFObjectID.AID_Thief, thief);
			mDict.Add(EFObjectID.AID_BombTrojans, trojan);
			mDict.Add(EFObjectID.AID_Griffin, griffin);
			mDict.Add(EFObjectID.AID_Cavalry, cavalry);
			mDict.Add(EFObjectID.AID_Imperian, imperian);
			mDict.Add(EFObjectID.AID_Flamen, flamen);
			mDict.Add(EFObjectID.AID_Jakiro, jakiro);
			mDict.Add(EFObjectID.AID_Titan, titan);
		}
		
		// An unknown id returns null instead of throwing.
		if (!mDict.ContainsKey(objectID))
			return null;
		
		return mDict[objectID];
	}
	
	/// <summary>
	/// Returns the live map itself, so a caller that changes it also changes what later lookups
	/// return.
	/// </summary>
	public Dictionary<EFObjectID, AvatarBasePredefinedData> GetData()
	{
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, AvatarBasePredefinedData>();
			mDict.Add(EFObjectID.AID_Farmer, farmer);
			mDict.Add(EFObjectID.AID_Worker, worker);
			mDict.Add(EFObjectID.AID_Footman, footMan);
			mDict.Add(EFObjectID.AID_Archer, archer);
			mDict.Add(EFObjectID.AID_Thief, thief);
			mDict.Add(EFObjectID.AID_BombTrojans, trojan);
			mDict.Add(EFObjectID.AID_Griffin, griffin);
			mDict.Add(EFObjectID.AID_Cavalry, cavalry);
			mDict.Add(EFObjectID.AID_Imperian, imperian);
			mDict.Add(EFObjectID.AID_Flamen, flamen);
			mDict.Add(EFObjectID.AID_Jakiro, jakiro);
			mDict.Add(EFObjectID.AID_Titan, titan);
		}
		
		return mDict;
	}
	
    /// <summary>
    /// Builds the id map on first use, as GetData does; unknown ids give 0.
    /// </summary>
    public int GetMaxLevel(EFObjectID objectID)
    {
        if (this.mDict == null)
        {
            GetData();
        }
        if (!this.mDict.ContainsKey(objectID))
        {
            return 0;
        }
        // A unit with 5 upgrade rows gives 4; an empty array gives -1.
        return mDict[objectID].upgradeData.Length - 1;
    }
}

/// <summary>
/// Common header for skill configs: skill type, trigger type and trigger time. Each derived class
/// adds its own upgrade rows.
/// </summary>
public class AvaterSkillBasePredefinedData
{
	public EConfig.SkillType SkillType;
	public EConfig.SkillTrigType TrigType;
	public CWorseFloat TriggerTime;
}

[System.Serializable]
public class MetroUpgradePredefinedData
{
	public CWorseInt	limitLevel;				// 等级限制
	public CWorseFloat	metroRange;				// 冷却范围大小
	public CWorseInt	attackDamage;			// 伤害
	public CWorseFloat	upAttackDamage;			// 伤害递升
	public CWorseFloat	damageRange;			// 伤害范围
	public CWorseInt	metroNum;				// 冷却敌方士兵数量
	public CWorseFloat	upMetroNum;				// 冷却数量递升
}

[System.Serializable]
public class MetroPredefinedData : AvaterSkillBasePredefinedData
{
	public MetroUpgradePredefinedData[]	upgradeData;			// 各等级数据
	/// <summary>
	/// Returns the first row whose limitLevel is at least level, so rows must be sorted by rising
	/// limitLevel. Levels above every limit fall back to the last row. With limits {5,10,20}, level
	/// 7 gives the second row and level 25 the third. An empty array throws on the fallback index.
	/// </summary>
	public MetroUpgradePredefinedData GetUpgradeData(int level)
	{
		for(int i = 0; i < upgradeData.Length; i++)
		{
			if (level <= upgradeData[i].limitLevel)
				return upgradeData[i];
		}
		return upgradeData[upgradeData.Length-1];
	}
}

[System.Serializable]
public class KillUpgradePredefinedData
{
	public CWorseInt	limitLevel;				// 等级限制
	public CWorseFloat	killRange;				// 范围
	public CWorseInt	killNum;				// 个数
	public CWorseFloat	upKillNum;				// 个数递升
}

[System.Serializable]
public class KillPredefinedData : AvaterSkillBasePredefinedData
{
	public KillUpgradePredefinedData[]	upgradeData;			// 各等级数据
	/// <summary>
	/// Uses the same first-row-at-or-above-limit search as MetroPredefinedData.GetUpgradeData, with
	/// the last row as the fallback.
	/// </summary>
	public KillUpgradePredefinedData GetUpgradeData(int level)
	{
		for(int i = 0; i < upgradeData.Length; i++)
		{
			if (level <= upgradeData[i].limitLevel)
				return upgradeData[i];
		}
		return upgradeData[upgradeData.Length-1];
	}
}

[System.Serializable]
public class CureUpgradePredefinedData
{
	public CWorseInt	limitLevel;				// 等级限制
	public CWorseFloat	cureRange;				// 回复范围
	public CWorseInt	cureValuePreSecond;		// 回复生命值
	public CWorseFloat	upCureValuePreSecond;	// 回复生命递升
	public CWorseInt	cureLastSecond;			// 持续时间
	public CWorseFloat	upCureLastSecond;		// 持续时间递升
}

[System.Serializable]
public class CurePredefinedData : AvaterSkillBasePredefinedData
{
	public CureUpgradePredefinedData[]	upgradeData;			// 各等级数据
	/// <summary>
	/// Uses the same limitLevel search: rows must rise by limitLevel, and levels beyond every limit
	/// get the last row.
	/// </summary>
	public CureUpgradePredefinedData GetUpgradeData(int level)
	{
		for(int i = 0; i < upgradeData.Length; i++)
		{
			if (level <= upgradeData[i].limitLevel)
				return upgradeData[i];
		}
		return upgradeData[upgradeData.Length-1];
	}
}

[System.Serializable]
public class ResistUpgradePredefinedData
{
	public CWorseInt	limitLevel;				// 等级限制
	public CWorseFloat	attackRange;			// 范围
	public CWorseInt	attackDamage;			// 伤害
}

[System.Serializable]
public class ResistPredefinedData : AvaterSkillBasePredefinedData
{
	public ResistUpgradePredefinedData[]	upgradeData;			// 各等级数据
	/// <summary>
	/// Uses the same limitLevel search with the last-row fallback.
	/// </summary>
	public ResistUpgradePredefinedData GetUpgradeData(int level)
	{
		for(int i = 0; i < upgradeData.Length; i++)
		{
			if (level <= upgradeData[i].limitLevel)
				return upgradeData[i];
		}
		return upgradeData[upgradeData.Length-1];
	}
}

[System.Serializable]
public class IceUpgradePredefinedData
{
	public CWorseInt	limitLevel;				// 等级限制
	public CWorseFloat	iceRange;				// 冰封范围
	public CWorseFloat	lastTime;				// 持续时间
	public CWorseFloat	upLastTime;				// 持续时间递升
}

[System.Serializable]
public class IcePredefinedData : AvaterSkillBasePredefinedData
{
	public IceUpgradePredefinedData[]	upgradeData;			// 各等级数据
	/// <summary>
	/// Uses the same limitLevel search with the last-row fallback.
	/// </summary>
	public IceUpgradePredefinedData GetUpgradeData(int level)
	{
		for(int i = 0; i < upgradeData.Length; i++)
		{
			if (level <= upgradeData[i].limitLevel)
				return upgradeData[i];
		}
		return upgradeData[upgradeData.Length-1];
	}
}

[System.Serializable]
public class RecallUpgradePredefinedData
{
	public CWorseInt	limitLevel;				// 等级限制
	public CWorseFloat	avaterLevel;			// 可召唤角色等级
	public CWorseFloat	updateLevel;			// 召唤角色等级增加
	public CWorseFloat	avaterNum;				// 召唤角色数量
}

[System.Serializable]
public class RecallPredefinedData : AvaterSkillBasePredefinedData
{
	public EFObjectID	avaterID;				// 召唤的角色ID
	public RecallUpgradePredefinedData[]	upgradeData;			// 各等级数据
	/// <summary>
	/// Uses the same limitLevel search. avaterID stays fixed for all levels, and only the row
	/// changes.
	/// </summary>
	public RecallUpgradePredefinedData GetUpgradeData(int level)
	{
		for(int i = 0; i < upgradeData.Length; i++)
		{
			if (level <= upgradeData[i].limitLevel)
				return upgradeData[i];
		}
		return upgradeData[upgradeData.Length-1];
	}
}
