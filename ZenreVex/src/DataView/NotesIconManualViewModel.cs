using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// What the notes icon opens its windows for: the player (key), the game type and the view's
	/// context; and what the icon shows: the player's colour marker and the count of his hands
	/// imported since his notes were last looked at.
	/// </summary>
	public class NotesIconManualViewModel : ObservableObject
	{
		public PlayerAliasKey PlayerAliasKey { get; }
		public GameTypeOption GameType { get; }
		public StatisticsViewContext Context { get; }

		private int uncheckedHandsCount;
		public int UncheckedHandsCount { get => uncheckedHandsCount; private set { uncheckedHandsCount = value; RaisePropertyChanged(); } }

		private string markerColor;
		/// <summary>The colour of the marker the user put on the player; null when there is none.</summary>
		public string MarkerColor { get => markerColor; private set { markerColor = value; RaisePropertyChanged(); } }

		public NotesIconManualViewModel(PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context)
		{
			PlayerAliasKey = playerAliasKey;
			GameType = gameType;
			Context = context;
			var uncheckedHandsService = Workflow.Get<IUncheckedHandsService>();
			UncheckedHandsCount = uncheckedHandsService.GetUncheckedHandsCount(NotesPlayer);
			// The service lives as long as the program and a HUD makes new icons for each hand: it
			// holds the icon weakly and lets go of it once the icon is gone.
			var icon = new WeakReference<NotesIconManualViewModel>(this);
			EventHandler<UncheckedHandsCountChangedEventArgs> handler = null;
			handler = (s, e) =>
			{
				if (icon.TryGetTarget(out var target))
					target.OnUncheckedHandsCountChanged(s, e);
				else
					uncheckedHandsService.UncheckedHandsCountChanged -= handler;
			};
			uncheckedHandsService.UncheckedHandsCountChanged += handler;
			MarkerColor = Workflow.Get<IColorMarkersProvider>().GetMarkerSetByUser(NotesPlayer)?.Color;
			Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(OnColorMarkerChanged);
		}

		/// <summary>
		/// The player the icon's windows are for (and whose hands they mark checked): the player
		/// on the table in table-stats mode, else the key.
		/// </summary>
		private PlayerAliasKey NotesPlayer => Context != null && Context.IsTableStatsMode && Context.Player.HasValue
			? PlayerAliasKey.FromSinglePlayer(Context.Player.Value)
			: PlayerAliasKey;

		/// <summary>The note groups of the view; none when the view has none.</summary>
		public List<NoteGroup> GetNoteGroups() => Context?.NoteGroups ?? new List<NoteGroup>();

		private void OnUncheckedHandsCountChanged(object sender, UncheckedHandsCountChangedEventArgs e)
		{
			// An alias counts the hands of all its players, so a change of any player may be its.
			if (e.Player.Equals(NotesPlayer) || NotesPlayer.IsAlias)
				UncheckedHandsCount = ((IUncheckedHandsService)sender).GetUncheckedHandsCount(NotesPlayer);
		}

		private void OnColorMarkerChanged(ColorMarkerChangedEventArgs e)
		{
			if (e.PlayerAliasKey.Equals(NotesPlayer))
				MarkerColor = e.ColorMarker?.Color;
		}
	}
}
