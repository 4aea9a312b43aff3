using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The obstacles' table (trees, stones: ids 100 to 113) that the player may clear.
/// </summary>
public class NaturalPredefinedData : ScriptableObject
{
	public NaturalBasePredefinedData[] naturals;

	Dictionary<EFObjectID, NaturalBasePredefinedData> mDict;

	/// <summary>
	/// Builds the id map on first use; unknown ids give null.
	/// </summary>
	public NaturalBasePredefinedData GetData(EFObjectID objectID)
	{
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, NaturalBasePredefinedData>();
			if (naturals != null)
			{
				foreach (NaturalBasePredefinedData natural in naturals)
					mDict[natural.id] = natural;
			}
		}
		NaturalBasePredefinedData data;
		if (mDict.TryGetValue(objectID, out data))
			return data;
		return null;
	}
}
