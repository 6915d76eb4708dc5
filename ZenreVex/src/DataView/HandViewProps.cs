using System.Collections.Generic;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a HandView shows: the hand, the player in focus (by nickname, or found by the
    /// context's provider), the filter group, display options and the list it belongs to.
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand;
        public string PlayerInFocus;
        public FilterGroup Group;
        public HandViewOptions Options = new HandViewOptions();
        public HandViewContext Context = new HandViewContext();

        public HandViewProps(Hand hand)
        {
            Hand = hand;
        }

        public static HandViewPropsBuilder Create(Hand hand) => new HandViewPropsBuilder(hand);

        /// <summary>
        /// The nickname set, else the one the focused-player provider finds in the hand, else null.
        /// </summary>
        public string ProvidePlayerInFocus()
        {
            return PlayerInFocus ?? Context.IFocusedPlayerProvider?.GetFocusedPlayer(Hand)?.Nickname;
        }

        public HandViewProps WithReplayerHandListProvider(IReplayerHandListProvider provider)
        {
            Context.ReplayerHandListProvider = provider;
            return this;
        }
    }

    public class HandViewOptions
    {
        public bool DisplayDatePlayed = true;
    }

    /// <summary>
    /// The list a hand view belongs to: the hand plot navigates through it.
    /// </summary>
    public class HandViewContext
    {
        /// <summary>The list is the marked hands: ReplayerHandListProvider is then an IList of HandViewProps.</summary>
        public bool IsMarkedHandsList;
        public IReplayerHandListProvider ReplayerHandListProvider;
        public IFocusedPlayerProvider IFocusedPlayerProvider;
        public List<NoteGroup> NoteGroups;
    }
}
