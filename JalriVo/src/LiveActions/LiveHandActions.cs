/*
 * Holds one hand as a start record plus the ordered later actions, built from a full list or by
 * appending batches. Street views split the actions at deal records, and Verify uses them to
 * reject actions on a later street while an earlier one is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo.LiveActions
{
    public class LiveHandActions
    {
        /// <summary>
        /// Reads 0 while no start record is set.
        /// </summary>
        public long GameNumber => StartHandLive?.GameNumber ?? 0;
        public StartHandLive StartHandLive; //will be null if hand is incomplete
        public List<ILiveAction> Actions;
        public bool IsOmaha => StartHandLive.IsOmaha;
        /// <summary>
        /// False for an empty list, since only a hand-end record in last place counts.
        /// </summary>
        public bool IsEnded => Actions.LastOrDefault() is HandEndLive;

        public bool IsInitialIncompleteHand; //true if it's the initial hand that started in middle and we don't have all actions.
        public bool IsStarted => StartHandLive != null;

        public static LiveHandActions FromLiveActionsList(List<ILiveAction> liveActions)
        {
            if (liveActions == null) throw new ArgumentNullException(nameof(liveActions));
            var x = new LiveHandActions();
            // First throws on an empty list and the cast throws unless the first item is a start
            // record; IsInitialIncompleteHand stays false.
            x.StartHandLive = (StartHandLive)liveActions.First();
            x.Actions = liveActions.GetRange(1, liveActions.Count - 1).ToList();
            return x;
        }
        public LiveHandActions Add(IEnumerable<ILiveAction> liveActions)
        {
            foreach (var liveAction in liveActions)
            {
                if (liveAction == null) throw new InvalidOperationException("Live action action be null");

                // A new start record replaces the current one rather than being appended, and
                // items added before a null or rejected item stay added.
                if (liveAction is StartHandLive)
                    StartHandLive = (StartHandLive)liveAction;
                else if (StartHandLive != null)
                    Actions.Add(liveAction);
                else throw new InvalidOperationException($"Can't add {liveAction.GetType().Name} until StartHandLive added.");
            }
            return this;
        }

        public IEnumerable<ActionLive> FlopActions => StreetActions(Street.Flop);
        public IEnumerable<ActionLive> TurnActions => StreetActions(Street.Turn);
        public IEnumerable<ActionLive> RiverActions => StreetActions(Street.River);
        public IEnumerable<ActionLive> StreetActions(Street street)
        {
            Street s = Street.Preflop;
            foreach (var x in Actions)
            {
                // The street changes only on deal records, and a deal past the requested street
                // ends the scan, so Flop skips preflop actions, returns those after the flop deal
                // and stops at the turn deal.
                if (x is DealLive dLive && (s = dLive.Street) > street) yield break;
                else if (x is ActionLive aLive && street == s)
                    yield return aLive;
            }
        }
        public void Verify()
        {
            StartHandLive.Verify();
            foreach (var a in Actions.OfType<IVerifiableLiveAction>())
                a.Verify();

            if (!FlopActions.Any())
            {
                if (TurnActions.Any() || RiverActions.Any())
                    throw new InvalidOperationException("Flop actions are empty but actions in the later streets are found");
            }
            else if (!TurnActions.Any() && RiverActions.Any())
                throw new InvalidOperationException("Turn actions are empty but river actions are found.");
        }


        public LiveHandActions Clone()
        {
            var x = new LiveHandActions();
            // A missing start record stays null, and each action is copied through its own Clone.
            x.StartHandLive = StartHandLive?.Clone();
            x.Actions = Actions.Select(x1 => x1.Clone()).ToList();
            x.IsInitialIncompleteHand = this.IsInitialIncompleteHand;
            return x;
        }
    }

}
