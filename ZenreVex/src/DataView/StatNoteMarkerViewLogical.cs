/*
 * Builds a 5 by 5 marker rectangle for a stat cell and keeps its visibility in step with the notes
 * saved for this player and filter.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class StatNoteMarkerViewLogical : FrameworkElementLogical
	{
		private NicknameRoom player;

		public NicknameRoom Player
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => player;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => player = value;
		}

		public int FilterId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			var rect = new Rectangle
			{
				Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
				Width = 5d,
				Height = 5d,
				IsHitTestVisible = false
			};

			SetProperties(rect);

			// Player and FilterId are read when each event arrives, not at subscription. The
			// marker shows only if the saved notes still include one with this FilterId; otherwise
			// it is collapsed.
			Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(x =>
			{
				if (x.FilterId == FilterId && Equals(x.Player, Player))
				{
					rect.Visibility = x.PlayerNotes.Notes.Any(y => y.FilterId == FilterId) ? Visibility.Visible : Visibility.Collapsed;
				}
			});

			return rect;
		}
	}
}
