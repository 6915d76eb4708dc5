/*
 * A fluent builder that fills in one ActionInFilter. Each property getter or method writes one
 * setting onto the shared _filter and returns the builder, so calls can be chained. Build hands
 * back that same instance. A repeated setting overwrites the earlier one, so Raise.Call leaves
 * Type as Call.
 */
using ZenreVex.Poker;
using System;
using ZenreVex.Common;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    public class ActionInFilterBuilder
    {
        /// <summary>
        /// Build returns this instance itself, so builder calls made after Build still change the
        /// filter it returned.
        /// </summary>
        ActionInFilter _filter = new ActionInFilter();

        /// <summary>
        /// Reading this property has a side effect: it marks the filter as matching the villain's
        /// action, not the player's.
        /// </summary>
        public ActionInFilterBuilder Villain { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.IsPlayersAction = false; return this; } }

        public ActionInFilterBuilder Player { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.IsPlayersAction = true; return this; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilterBuilder With(ActionParameters par, double value)
        {
            _filter.Pars.AddOrSet(par, value);
            return this;
        }

        public ActionInFilterBuilder Raise { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.Type = ActionTypes.Raise; return this; } }

        public ActionInFilterBuilder Call { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.Type = ActionTypes.Call; return this; } }


        public ActionInFilterBuilder Fold { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.Type = ActionTypes.Fold; return this; } }

        public ActionInFilterBuilder Bet { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.Type = ActionTypes.Bet; return this; } }

        public ActionInFilterBuilder Check { [MethodImpl(MethodImplOptions.NoInlining)] get { _filter.Type = ActionTypes.Check; return this; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilterBuilder PlayerId(int id)
        {
            _filter.PlayerId = id;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter Build()
        {
            return _filter;
        }
    }
}
