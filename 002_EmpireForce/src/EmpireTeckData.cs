using System;

/// <summary>
/// One empire technology and its bonus per level.
/// </summary>
[Serializable]
public class EmpireTeckData
{
	public EmpireTeckType teckType;
	/// <summary>
	/// The bonus in percent at each level, level 1 first.
	/// </summary>
	public CWorseFloat[] bonusPrecent;

	/// <summary>
	/// Level 0 (not researched) gives 0; a level past the table gives the last level's bonus.
	/// </summary>
	public float GetBonusPrecent(int level)
	{
		if (level <= 0 || bonusPrecent == null || bonusPrecent.Length == 0)
			return 0f;
		if (level > bonusPrecent.Length)
			level = bonusPrecent.Length;
		return bonusPrecent[level - 1];
	}
}
