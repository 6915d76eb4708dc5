/*
 * Lazily builds replayer hand list items from hand ids, skipping hands the current filter rejects
 * and hands already listed. LoadNextAsync keeps pulling items until one passes the filter, and
 * ApplyFilter swaps the filter, clears the list and reloads it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.Common.Controls.ViewModels;
using ZenreVex.Database;
using ZenreVex.DataView;

namespace ZenreVex.Replayer
{
    public class ReplayerHandsCollection : ScrollableLazyObservableCollection<HandIdViewProps, ReplayerHandListItemViewModel>
    {
        public ReplayerHandListFilter Filter { get; set; }

        public override async Task<ReplayerHandListItemViewModel> LoadNextAsync()
        {
            // The var pattern always matches, so the loop ends only through a return; a null item
            // means nothing is left to load.
            while (await base.LoadNextAsync() is var _item)
            {
                if (_item == null)
                    return null;

                if (Filter == null || Filter.Hits(_item.Model.Hand))
                    return _item;

                // A rejected item is removed before the next is tried.
                Remove(_item);
            }

            return null;
        }

        public override ReplayerHandListItemViewModel LoadItem(HandIdViewProps handIdViewProps)
        {
            var hand = HandsFromDatabaseProvider.GetHand(handIdViewProps.HandId);

            if (hand == null)
                return null;

            if(Filter != null && !Filter.Hits(hand))
                return null;

            // Duplicates are matched on database id.
            if (this.Any(x => x.Model.Hand.IdInDatabase == handIdViewProps.HandId))
            {
                LogSessions.Replayer.LogWarning("Trying to add duplicate hand into ReplayerHandsCollection with handId = " +
                                                handIdViewProps.HandId);
                return null;
            }

            var handViewProps = handIdViewProps.ToHandViewProps(hand);

            // With no player in focus and no provider, the nickname passed is null.
            return ReplayerHandListItemViewModel.FromHand(hand,
                handViewProps.PlayerInFocus ?? handViewProps.Context.IFocusedPlayerProvider?.GetFocusedPlayer(hand).Nickname);
        }

        public async Task ClearFilter()
        {
            if (Filter == null)
                return;

            await ApplyFilter(null);
        }

        public async Task ApplyFilter(ReplayerHandListFilter filter)
        {
            // Asks any running load to stop before the list is cleared and reloaded.
            CancelLoadingRequested = true;

            if (filter == null)
                BreakOnFails = true;
            else
                BreakOnFails = false;

            Filter = filter;

            Clear();

            await LoadFirstPortion();
        }
    }
}
