using System;
using System.Collections.Generic;

namespace JalriVo
{
    public partial class LiveDynamicHandState
    {
        /// <summary>
        /// Per-street seat states keyed by nickname; with duplicate nicknames the first seat wins.
        /// </summary>
        public Dictionary<string, LiveDynamicSeatState> SeatStates;

        public LiveDynamicHandState(StartHandLive initialState)
        {
            // Throws before any state is set when initialState is null.
            this.initialState = initialState ?? throw new ArgumentNullException(nameof(initialState));

            Street = Street.Preflop;
            FoldedPlayers = new HashSet<string>();
            SeatStates = new Dictionary<string, LiveDynamicSeatState>();

            foreach (var seat in initialState.Seats)
            {
                // The ContainsKey check keeps Add from throwing on a repeated nickname. A null
                // nickname makes ContainsKey throw.
                if (!SeatStates.ContainsKey(seat.Nickname))
                {
                    SeatStates.Add(seat.Nickname, new LiveDynamicSeatState { SeatNmb = seat.SeatNmb, Nickname = seat.Nickname });
                }
            }
        }
    }
}
