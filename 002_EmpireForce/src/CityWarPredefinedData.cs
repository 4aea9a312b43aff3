using UnityEngine;

/// <summary>
/// Numbers of the city war: the loot of a city battle, by the defender's town centre level, and
/// what each tier of cities gives its cities (their full defence).
/// </summary>
public class CityWarPredefinedData : ScriptableObject
{
	static CityWarPredefinedData sInstance;
	public static CityWarPredefinedData Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<CityWarPredefinedData>("CityWar");
			return sInstance;
		}
	}

	/// <summary>
	/// The most that can be looted, indexed by the town centre level minus one.
	/// </summary>
	public CWorseInt[] m_AttackReward;

	/// <summary>
	/// Indexed by the city's tier.
	/// </summary>
	public CWCityData.TierData[] m_Tiers;
}
