using UnityEngine;

/// <summary>
/// The maps the game brings along for fights without an opponent's base: PvpMap is the field of
/// the hero arena, as the JSON text of a map ({"map":[{build_id, object_id, pos, level}]}).
/// </summary>
public class SinglePlayData : ScriptableObject
{
	static SinglePlayData sInstance;
	public static SinglePlayData Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<SinglePlayData>("SinglePlay");
			return sInstance;
		}
	}

	public string PvpMap;
}
