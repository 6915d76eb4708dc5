using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// What the notes icon opens its windows for: the player (key), the game type and the view's
	/// context.
	/// </summary>
	public class NotesIconManualViewModel
	{
		public PlayerAliasKey PlayerAliasKey { get; }
		public GameTypeOption GameType { get; }
		public StatisticsViewContext Context { get; }

		public NotesIconManualViewModel(PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context)
		{
			PlayerAliasKey = playerAliasKey;
			GameType = gameType;
			Context = context;
		}

		/// <summary>The note groups of the view; none when the view has none.</summary>
		public List<NoteGroup> GetNoteGroups() => Context?.NoteGroups ?? new List<NoteGroup>();
	}
}
