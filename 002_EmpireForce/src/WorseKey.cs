using System;

/// <summary>
/// Mask keys for the masked value types.
/// </summary>
public static class WorseKey
{
	private static readonly Random sRandom = new Random();

	public static int Next()
	{
		lock (sRandom)
		{
			return sRandom.Next(1, int.MaxValue);
		}
	}
}
