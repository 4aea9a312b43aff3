using System;

namespace CustomAttributes
{
	/// <summary>
	/// Marks a diamond payment that the server carries out (the client only asks for it).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PayByServerInterface : Attribute
	{
	}
}
