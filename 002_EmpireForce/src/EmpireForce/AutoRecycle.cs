using System;
using System.Reflection;

namespace EmpireForce
{
	/// <summary>
	/// Marks a class or struct whose static state belongs to one game session: Recycle, run when the game
	/// resets, calls the static Clear() of every marked class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
	public class AutoRecycle : Attribute
	{
		public static void Recycle()
		{
			foreach (Type type in typeof(AutoRecycle).Assembly.GetTypes())
			{
				if (!type.IsDefined(typeof(AutoRecycle), false))
				{
					continue;
				}
				MethodInfo clear = type.GetMethod("Clear", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (clear != null)
				{
					clear.Invoke(null, null);
				}
			}
		}
	}
}
