using System;

/// <summary>
/// An item that gives a hero a skill; its strength is enhance_cfgs at the item's level.
/// </summary>
[Serializable]
public class SkillConfig : ItemConfig
{
	public EFSkillID		skillID;				// 技能
}
