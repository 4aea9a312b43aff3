/*
 * Looks up a hero's base data by object id through a dictionary built from the heroes array on
 * first use and then cached.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The heroes' table (ids 601 to 606).
/// </summary>
public class HeroPredefinedData : ScriptableObject
{
	public HeroBasePredefinedData[] heroes;

	Dictionary<EFObjectID, HeroBasePredefinedData> mDict;

	public HeroBasePredefinedData GetData(EFObjectID objectID)
	{
		HeroBasePredefinedData data;
		if (GetDict().TryGetValue(objectID, out data))
			return data;
		return null;
	}

	public Dictionary<EFObjectID, HeroBasePredefinedData> GetDict()
	{
		// Built once, so changes to heroes after the first lookup are not seen.
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, HeroBasePredefinedData>();
			if (heroes != null)
			{
				// A later hero with the same id replaces an earlier one.
				foreach (HeroBasePredefinedData hero in heroes)
					mDict[hero.id] = hero;
			}
		}
		return mDict;
	}
}
