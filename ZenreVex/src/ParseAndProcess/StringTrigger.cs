using System;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A string looked for in a char stream by StringTriggersSet; OnTrigged runs once it is matched.
	/// </summary>
	public class StringTrigger
	{
		public string TriggerString;
		/// <summary>Stream index at which the trigger was added.</summary>
		public int InitialIndex;
		/// <summary>After this many chars past InitialIndex the trigger is dropped; null = never.</summary>
		public int? MaxLengthToCheck;
		/// <summary>How many chars of TriggerString have matched so far.</summary>
		public int HitLength;
		public Action OnTrigged;

		public char FirstChar => TriggerString[0];
	}
}
