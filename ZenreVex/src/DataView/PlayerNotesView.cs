using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A player's notes: the general notes (with "Add note"), his quick notes by note group, and
    /// his notes on statistics by statistic.
    /// </summary>
    public class PlayerNotesView : UserControl
    {
        public PlayerNotesView(PlayerAliasKey player, GameTypeOption gameType, IEnumerable<NoteGroup> noteGroups, StatisticsViewContext context)
        {
            var root = new StackPanel { MinWidth = 300 };
            root.Children.Add(new TextBlock { Text = player.TitleUncachedOrThrow, FontWeight = FontWeights.Bold });

            // Filter id 0 holds the general notes; the statistic sections below skip id 0, so
            // these notes are listed only here.
            var generalNotes = new StatNotesListView(player, 0) { Visibility = Visibility.Visible };
            var addButton = new Button { Content = "Add note", HorizontalAlignment = HorizontalAlignment.Left };
            // The empty note goes in at index 0, above the older notes, and gets the caret so the
            // user can type at once.
            addButton.Click += (s, e) => generalNotes.InsertNote(generalNotes.CreateEmptyNote(), 0).NoteBox.SetCaretBeforeFirstBlock();
            root.Children.Add(addButton.WithMargin(0, 4, 0, 4));
            root.Children.Add(generalNotes);

            PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(player);
            // A null list of note groups counts as no groups.
            foreach (NoteGroup group in noteGroups ?? Enumerable.Empty<NoteGroup>())
            {
                // Notes can be null for a player who has none, which gives a count of 0. Groups
                // with no hands get no line.
                int count = notes?.Notes.Count(x => x.NoteGroupId == group.Id) ?? 0;
                if (count > 0)
                    root.Children.Add(new TextBlock { Text = $"{group.Title}: {count} hand(s)" });
            }
            // A new note group of quick notes, which the hands' quick-note menus then offer.
            var groupTitle = new TextBox { MinWidth = 150 };
            var addGroupButton = new Button { Content = "Add quick note group", Margin = new Thickness(4, 0, 0, 0) };
            addGroupButton.Click += (s, e) =>
            {
                // A blank or whitespace-only title adds no group. The box is cleared either way.
                if (groupTitle.Text.Trim().Length > 0)
                    Workflow.Get<QuickNotesService>().AddNoteGroup(groupTitle.Text.Trim());
                groupTitle.Text = "";
            };
            root.Children.Add(new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(groupTitle, addGroupButton).WithMargin(0, 4, 0, 4));
            // One bold heading and one notes list per statistic filter that has notes, leaving out
            // id 0.
            foreach (var stat in notes?.Notes.Where(x => x.FilterId != 0).GroupBy(x => x.FilterId) ?? Enumerable.Empty<IGrouping<int, PlayerNote>>())
            {
                // When the id resolves to no filter or no name, the heading falls back to "#" and
                // the id, e.g. "#12".
                root.Children.Add(new TextBlock { Text = stat.Key.GetEntity<Filter>()?.Name ?? ("#" + stat.Key), FontWeight = FontWeights.Bold }.WithMargin(0, 6, 0, 0));
                root.Children.Add(new StatNotesListView(player, stat.Key));
            }
            Content = root;
        }
    }
}
