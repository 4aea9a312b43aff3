public partial class AchievementPreData
{
	/// <summary>
	/// The achievement ids the game updates by name; the rest are updated by number.
	/// </summary>
	public enum Key
	{
		WIN_BATTLE = 4,				// 赢得战斗的次数
		MAX_REPUTATION = 10,		// 达到的最高声望
	}
}
