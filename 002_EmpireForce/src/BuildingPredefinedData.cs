using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buildings' table: one entry per building kind of the home base.
/// </summary>
public class BuildingPredefinedData : ScriptableObject
{
	public BuildingBasePredefinedData[] buildings;

	Dictionary<EFObjectID, BuildingBasePredefinedData> mDict;

	/// <summary>
	/// Builds the id map on first use; unknown ids give null.
	/// </summary>
	public BuildingBasePredefinedData GetData(EFObjectID objectID)
	{
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, BuildingBasePredefinedData>();
			if (buildings != null)
			{
				foreach (BuildingBasePredefinedData building in buildings)
					mDict[building.id] = building;
			}
		}
		BuildingBasePredefinedData data;
		if (mDict.TryGetValue(objectID, out data))
			return data;
		return null;
	}
}
