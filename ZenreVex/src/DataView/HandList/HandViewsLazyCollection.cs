using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common.Controls.ViewModels;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// The hand views' props of a hand list, loaded from the database by id as the list scrolls;
    /// it is also the list the hand plot steps through.
    /// </summary>
    public class HandViewsLazyCollection : ScrollableLazyObservableCollection<HandIdViewProps, HandViewProps>, IReplayerHandListProvider
    {
        public HandViewsLazyCollection(IEnumerable<HandIdViewProps> handIds) : base(handIds)
        {
        }

        /// <summary>A list of hands already loaded.</summary>
        public HandViewsLazyCollection(IEnumerable<HandViewProps> hands)
        {
            foreach (var props in hands)
                Add(props.WithReplayerHandListProvider(this));
        }

        public override HandViewProps LoadItem(HandIdViewProps model)
        {
            Hand hand = HandsFromDatabaseProvider.GetHand(model.HandId);
            return hand == null ? null : model.ToHandViewProps(hand).WithReplayerHandListProvider(this);
        }

        /// <summary>The hands shown, in order, then those not loaded yet.</summary>
        public IEnumerable<HandIdViewProps> GetReplayerHandList(Hand hand)
        {
            return this.Select(x => new HandIdViewProps(x.Hand.IdInDatabase)).Concat(Source.Skip(NextIndex)).ToList();
        }
    }
}
