using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Finds the window of the table a hand is played at; IntPtr.Zero when there is none.
	/// </summary>
	public interface IFindTable
	{
		IntPtr FindTable(Hand hand);
	}
}
