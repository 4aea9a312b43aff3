using System;

/// <summary>
/// An item that strengthens a hero's skill; a hero wearing one keeps it as mSkillConfig instead of
/// adding its enhance_cfgs to his stats.
/// </summary>
[Serializable]
public class SkillConfig : ItemConfig
{
}
