using System;

namespace CustomAttributes
{
	/// <summary>
	/// Marks a server call whose reply may spend the player's diamonds.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class DiamondApiConsume : Attribute
	{
	}
}
