/*
 * Finds a decoration's row by its id, as EFDecoration does when it takes its size.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The decorations' table (statues, flags, trees) the player may place.
/// </summary>
public class DecorationPreData : ScriptableObject
{
	public DecorationBasePreData[] decorations;

	Dictionary<EFObjectID, DecorationBasePreData> mDict;

	public DecorationBasePreData GetData(EFObjectID objectID)
	{
		// Built once, on the first lookup, so later changes to decorations are not seen; a
		// repeated id keeps its last row.
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, DecorationBasePreData>();
			if (decorations != null)
			{
				foreach (DecorationBasePreData decoration in decorations)
					mDict[decoration.id] = decoration;
			}
		}
		DecorationBasePreData data;
		if (mDict.TryGetValue(objectID, out data))
			return data;
		return null;
	}
}
