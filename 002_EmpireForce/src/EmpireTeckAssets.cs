using UnityEngine;

/// <summary>
/// The empire technologies' table.
/// </summary>
public class EmpireTeckAssets : ScriptableObject
{
	static EmpireTeckAssets sInstance;
	public static EmpireTeckAssets Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<EmpireTeckAssets>("EmpireTeck");
			return sInstance;
		}
	}

	public EmpireTeckData[] teckData;

	/// <summary>
	/// The first entry of the type; a type missing from the table gives null.
	/// </summary>
	public EmpireTeckData GetEmpireTeckData(EmpireTeckType type)
	{
		if (teckData == null)
			return null;
		for (int i = 0; i < teckData.Length; i++)
		{
			if (teckData[i].teckType == type)
				return teckData[i];
		}
		return null;
	}
}
