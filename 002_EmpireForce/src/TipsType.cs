/// <summary>
/// What a failed head unlock tells: only the head's description, or the limit and the current
/// count the server sends.
/// </summary>
public enum TipsType
{
	NoTips,
	limit,
}
