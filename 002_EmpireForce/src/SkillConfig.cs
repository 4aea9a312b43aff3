using System;

/// <summary>
/// A skill item; a hero wearing one keeps it as mSkillConfig instead of adding its enhance_cfgs to
/// his stats, and casts it in battle.
/// </summary>
[Serializable]
public class SkillConfig : ItemConfig
{
	public CurePredefinedData	cure;					// the heal a Cure item casts (null for the others)
}
