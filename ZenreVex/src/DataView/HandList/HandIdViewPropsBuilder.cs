using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
    /// <summary>Fluent set-up of a HandIdViewProps.</summary>
    public class HandIdViewPropsBuilder
    {
        private readonly HandIdViewProps props;

        public HandIdViewPropsBuilder(int handId)
        {
            // Every call changes this one instance, which Build returns.
            props = new HandIdViewProps(handId);
        }

        /// <summary>
        /// Sets only the nickname; a provider set earlier stays.
        /// </summary>
        public HandIdViewPropsBuilder Player(string nickname)
        {
            props.PlayerInFocus = nickname;
            return this;
        }

        /// <summary>A provider, when given, finds the player instead of the nickname.</summary>
        public HandIdViewPropsBuilder Player(IFocusedPlayerProvider provider)
        {
            // A null provider keeps any nickname set earlier. A given provider clears the
            // nickname.
            if (provider != null)
            {
                props.FocusedPlayerProvider = provider;
                props.PlayerInFocus = null;
            }
            return this;
        }

        public HandIdViewPropsBuilder Player(PlayerAliasKey key)
        {
            // An alias covers several nicknames, so its player is found by a provider in each
            // hand. A single player is set by nickname.
            return key.IsAlias ? Player(new PlayerAliasKeyFocusedPlayerProvider(key)) : Player(key.SinglePlayer.Nickname);
        }

        public HandIdViewPropsBuilder Group(FilterGroup group)
        {
            props.Group = group;
            return this;
        }

        public HandIdViewPropsBuilder NoteGroups(IEnumerable<NoteGroup> noteGroups)
        {
            props.NoteGroups = noteGroups?.ToList();
            return this;
        }

        public HandIdViewPropsBuilder Filter(int filterId)
        {
            props.FilterId = filterId;
            return this;
        }

        public HandIdViewPropsBuilder CustomFilter(Filter filter)
        {
            props.CustomFilter = filter;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerBasedOnFilter(bool detect)
        {
            props.DetectPlayerBasedOnFilter = detect;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerIfHeHitedFilterOpps(bool detect)
        {
            props.DetectPlayerIfHeHitedFilterOpps = detect;
            return this;
        }

        public HandIdViewPropsBuilder DetectedByFilterPlayerHitedAction(ActionTypes? action)
        {
            props.DetectedByFilterPlayerHitedAction = action;
            return this;
        }

        public HandIdViewPropsBuilder DetectedByFilterPlayerPocketHandCellNmb(int cellNmb)
        {
            props.DetectedByFilterPlayerPocketHandCellNmb = cellNmb;
            return this;
        }

        /// <summary>
        /// Returns the same instance each time, so later builder calls still change it.
        /// </summary>
        public HandIdViewProps Build() => props;
    }
}
