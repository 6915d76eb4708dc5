using System.Collections.Generic;
using System.Linq;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// The actions of one street in the order they were taken.
    /// </summary>
    public class StreetState
    {
        public Streets Street;
        public List<ActionLive> Actions = new List<ActionLive>();

        public void AddAction(ActionLive actionLive) => Actions.Add(actionLive);

        /// <summary>
        /// Each ActionInHand becomes an ActionLive tied to handStateLive; the list is replaced, not
        /// appended to.
        /// </summary>
        public static StreetState FromStreetData(StreetData streetData, HandStateLive handStateLive) => new StreetState
        {
            Street = streetData.Street,
            Actions = streetData.Actions.Select(x => ActionLive.FromActionInHand(x, handStateLive)).ToList()
        };

        /// <summary>
        /// The street with the cards dealt on it (none preflop) taken from the board.
        /// </summary>
        public StreetData ToStreetData(BoardStateLive boardState)
        {
            // A null board gives StreetBoardCards null rather than an empty list.
            var streetData = new StreetData { Street = Street, StreetBoardCards = boardState?.GetStreetCards(Street) };

            foreach (var action in Actions)
            {
                var actionInHand = action.ToActionInHand();
                // Every action is stamped with this street, whatever ToActionInHand filled in.
                actionInHand.Street = Street;
                streetData.Actions.Add(actionInHand);
            }

            return streetData;
        }

        public void CompareOrThrow(StreetState other)
        {
            if (Street != other.Street)
                throw new InvalidHandDataException($"Failed to compare StreetState: {nameof(Street)} {Street} vs. {other.Street}");

            // Order counts: the same actions in another order fail; items are matched by their own
            // Equals.
            if (Actions.SequenceEqual(other.Actions) == false)
                throw new InvalidHandDataException($"Failed to compare StreetState {Street}: {string.Join("; ", Actions)} vs. {string.Join("; ", other.Actions)}");
        }
    }
}
