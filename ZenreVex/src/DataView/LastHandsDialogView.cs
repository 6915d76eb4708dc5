using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Common;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>The player's last hands as hand views, each with the quick-note menu of the note groups.</summary>
    public class LastHandsDialogView : UserControl
    {
        public LastHandsDialogView(PlayerAliasKey player, int count, List<NoteGroup> noteGroups)
        {
            // No provider or no hands gives an empty list.
            var hands = Workflow.Get<ILastHandsProvider>()?.GetLastHands(player, count) ?? Enumerable.Empty<ParseAndProcess.Hand>();
            var props = hands.Select(hand =>
            {
                // An alias needs a provider to find its player in each hand. A single player is
                // focused by nickname just below.
                var p = HandViewProps.Create(hand).Player(player.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(player) : null).Build();
                if (!player.IsAlias)
                    p.PlayerInFocus = player.SinglePlayer.Nickname;
                p.Context.NoteGroups = noteGroups;
                return p;
            }).ToList();
            Content = HandListView.Create(props);
        }
    }
}
