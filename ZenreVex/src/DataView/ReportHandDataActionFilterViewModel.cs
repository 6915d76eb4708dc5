using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Edits the player's first action per street (none chosen: any action).
    /// </summary>
    public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
    {
        /// <summary>
        /// Fixed street order, so StreetActions always has four rows, preflop to river.
        /// </summary>
        private static readonly Streets[] AllStreets = { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River };

        public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model, bool setModel) : base(model, setModel)
        {
        }

        public List<StreetFirstActionViewModel> StreetActions { get; private set; }

        public override void SetModel(ReportHandDataActionFilter model)
        {
            base.SetModel(model);
            // A street absent from the model shows null, meaning any action.
            StreetActions = AllStreets.Select(x => new StreetFirstActionViewModel(x, model.FirstActions.TryGetValue(x, out var action) ? action : (ActionTypes?)null)).ToList();
            RaisePropertyChanged(nameof(StreetActions));
        }

        /// <summary>A new filter with the chosen actions; the kept model is not changed.</summary>
        public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
        {
            // The parameter is not used. Streets left at null stay out of the dictionary rather
            // than being stored as null.
            var filter = new ReportHandDataActionFilter();
            foreach (var street in StreetActions.Where(x => x.SelectedAction != null))
                filter.FirstActions[street.Street] = street.SelectedAction.Value;
            return filter;
        }

        /// <summary>One chip per street the filter names; removing it frees that street.</summary>
        public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
        {
            // Sorting by street keeps the chips in street order whatever the dictionary order.
            return filter.FirstActions.OrderBy(x => x.Key).Select(x =>
            {
                // The remover captures only the street. It edits whichever ReportFilter it is
                // handed, not this view model's model.
                var street = x.Key;
                // The label comes from the enum names, e.g. "Flop: Raise".
                return new ReportFilterCellViewModel(street + ": " + x.Value, f => f.ReportHandDataFilter.ActionFilter.FirstActions.Remove(street));
            }).ToList();
        }
    }

    public class StreetFirstActionViewModel : ObservableObject
    {
        private ActionTypes? selectedAction;

        public StreetFirstActionViewModel(Streets street, ActionTypes? selectedAction)
        {
            Street = street;
            this.selectedAction = selectedAction;
        }

        public Streets Street { get; }

        /// <summary>
        /// The leading null is the "any action" choice.
        /// </summary>
        public List<ActionTypes?> AvailableActions { get; } = new List<ActionTypes?> { null, ActionTypes.Fold, ActionTypes.Check, ActionTypes.Call, ActionTypes.Bet, ActionTypes.Raise };

        public ActionTypes? SelectedAction
        {
            get => selectedAction;
            set
            {
                selectedAction = value;
                RaisePropertyChanged();
            }
        }
    }
}
