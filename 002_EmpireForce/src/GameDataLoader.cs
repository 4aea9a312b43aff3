using UnityEngine;

/// <summary>
/// Loads the predefined (designer-made) data assets from Resources/Data and keeps the ones the
/// game asks for by table: troops, heroes, spells, hero skills and the building kinds.
/// </summary>
public static class GameDataLoader
{
	const string kDataPath = "Data/";

	static AvatarPredefinedData sAvatar;
	static HeroPredefinedData sHero;
	static TemplePreData sTemple;
	static SkillPredefinedData sSkill;
	static BuildingPredefinedData sBuilding;
	static NaturalPredefinedData sNatural;
	static DecorationPreData sDecoration;

	/// <summary>
	/// Reads the asset Resources/Data/&lt;name&gt;; a missing asset is logged and gives null.
	/// </summary>
	public static T Load<T>(string name) where T : ScriptableObject
	{
		T asset = Resources.Load<T>(kDataPath + name);
		if (asset == null)
		{
			Debug.LogError("GameDataLoader: no data asset " + kDataPath + name);
		}
		return asset;
	}

	public static AvatarPredefinedData GetAvatarPredefinedData()
	{
		if (sAvatar == null)
			sAvatar = Load<AvatarPredefinedData>("Avatar");
		return sAvatar;
	}

	public static HeroPredefinedData GetHeroPreData()
	{
		if (sHero == null)
			sHero = Load<HeroPredefinedData>("Hero");
		return sHero;
	}

	public static TemplePreData GetTemplePreData()
	{
		if (sTemple == null)
			sTemple = Load<TemplePreData>("Temple");
		return sTemple;
	}

	public static SkillPredefinedData GetSkillPreData()
	{
		if (sSkill == null)
			sSkill = Load<SkillPredefinedData>("Skill");
		return sSkill;
	}

	public static BuildingPredefinedData GetBuildingPredefinedData()
	{
		if (sBuilding == null)
			sBuilding = Load<BuildingPredefinedData>("Building");
		return sBuilding;
	}

	public static NaturalPredefinedData GetNaturalPreData()
	{
		if (sNatural == null)
			sNatural = Load<NaturalPredefinedData>("Natural");
		return sNatural;
	}

	public static DecorationPreData GetDecorationPreData()
	{
		if (sDecoration == null)
			sDecoration = Load<DecorationPreData>("Decoration");
		return sDecoration;
	}
}
