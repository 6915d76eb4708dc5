using System;

namespace ZenreVex.Model
{
	/// <summary>
	/// Marks a member known at the start of a hand (before any action).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class InitialAttribute : Attribute
	{
	}
}
