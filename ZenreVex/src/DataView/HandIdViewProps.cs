using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand of a list known by its database id; ToHandViewProps gives the view's props once the
    /// hand is loaded.
    /// </summary>
    public class HandIdViewProps
    {
        public int HandId;
        public string PlayerInFocus;
        public IFocusedPlayerProvider FocusedPlayerProvider;
        public FilterGroup Group;
        public List<NoteGroup> NoteGroups;
        public int FilterId;
        public Filter CustomFilter;
        public bool DetectPlayerBasedOnFilter;
        public bool DetectPlayerIfHeHitedFilterOpps;
        public ActionTypes? DetectedByFilterPlayerHitedAction;
        public int? DetectedByFilterPlayerPocketHandCellNmb;

        public HandIdViewProps(int handId)
        {
            HandId = handId;
        }

        public static List<HandIdViewProps> FromHandIds(IEnumerable<int> handIds, Func<HandIdViewPropsBuilder, HandIdViewPropsBuilder> configure)
        {
            return (handIds ?? Enumerable.Empty<int>()).Select(x => configure(new HandIdViewPropsBuilder(x)).Build()).ToList();
        }

        /// <summary>
        /// With filter detection on, the player who came to the filter's situation in this hand
        /// is in focus; otherwise the nickname or the provider set.
        /// </summary>
        public HandViewProps ToHandViewProps(Hand hand)
        {
            var provider = FocusedPlayerProvider;
            if (DetectPlayerBasedOnFilter && (CustomFilter != null || FilterId != 0))
                provider = new FilterFocusedPlayerProvider(CustomFilter ?? FilterId.GetEntity<Filter>(), DetectPlayerIfHeHitedFilterOpps,
                    DetectedByFilterPlayerHitedAction, DetectedByFilterPlayerPocketHandCellNmb, provider);
            var props = new HandViewProps(hand)
            {
                PlayerInFocus = provider is FilterFocusedPlayerProvider ? null : PlayerInFocus,
                Group = Group
            };
            props.Context.IFocusedPlayerProvider = provider;
            props.Context.NoteGroups = NoteGroups;
            return props;
        }
    }
}
