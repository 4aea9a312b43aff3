using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spells' table (ids 801 to 806), made in the temple.
/// </summary>
public class TemplePreData : ScriptableObject
{
	public TemplePre[] magics;

	Dictionary<EFObjectID, TemplePre> mDict;

	/// <summary>
	/// Unknown ids give null.
	/// </summary>
	public TemplePre GetData(EFObjectID objectID)
	{
		TemplePre pre;
		if (GetDict().TryGetValue(objectID, out pre))
			return pre;
		return null;
	}

	/// <summary>
	/// Builds the id map on first use, in the order of the table.
	/// </summary>
	public Dictionary<EFObjectID, TemplePre> GetDict()
	{
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, TemplePre>();
			if (magics != null)
			{
				foreach (TemplePre pre in magics)
					mDict[pre.magicID] = pre;
			}
		}
		return mDict;
	}
}
