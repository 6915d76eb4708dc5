using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Published when a player's notes on one stat (FilterId) were saved.
	/// </summary>
	public class NotesOnStatSaved : CompositePresentationEvent<NotesOnStatSavedEventArgs>
	{
	}

	public class NotesOnStatSavedEventArgs
	{
		public int FilterId;
		public NicknameRoom Player;
		/// <summary>All the player's notes after the save.</summary>
		public PlayerNotes PlayerNotes;
	}
}
