/*
 * Buffers a game's messages that arrive before its StartHand message, and hands out per-table
 * counters. Messages for a game number not yet started are held in a list. The StartHand message
 * marks that game as loaded and passes the held list back to the caller. Both classes keep their
 * state in static collections shared by all callers.
 */
#region

using System;
using System.Collections.Generic;
using Common;

#endregion

namespace ZenreVex.Hud
{
    public class DynamicMessagesIndexManager
    {
        private static readonly Dictionary<IntPtr, int> _index;

        static DynamicMessagesIndexManager()
        {
            _index = new Dictionary<IntPtr, int>();
        }

        /// <summary>
        /// Counts calls per table handle: the first call for a handle returns 1 and each later call
        /// returns one more, so three calls give 1, 2, 3.
        /// </summary>
        public static int GetIndexOnTable(IntPtr tableHwnd)
        {
            if (_index.ContainsKey(tableHwnd))
            {
                _index[tableHwnd]++;
            }
            else
            {
                _index.Add(tableHwnd, 1);
            }

            return _index[tableHwnd];
        }
    }

    public class EarlyActionsManager
    {
        #region static vars

        private static Dictionary<long, List<IDynamicMessageData>> _earlyActionsMsgs;
        private static HashSet<long> _handLoadedGameNumbers;

        #endregion static vars

        #region static constructor

        static EarlyActionsManager()
        {
            _earlyActionsMsgs = new Dictionary<long, List<IDynamicMessageData>>();
            _handLoadedGameNumbers = new HashSet<long>();
        }

        #endregion static constructor

        /// <summary>
        /// Returns true when data can be handled now and false when it was held; earlyActions
        /// carries the messages held before StartHand, or null.
        /// </summary>
        public static bool OnMessageReceived(IDynamicMessageData data, out List<IDynamicMessageData> earlyActions)
        {
            if (data.Type == DynamicMessageTypes.StartHand)
            {
                _handLoadedGameNumbers.Add(data.GameNumber);

                // A failed lookup leaves earlyActions null, so StartHand always returns true, with
                // or without held messages.
                if (_earlyActionsMsgs.TryGetValue(data.GameNumber, out earlyActions))
                {
                    _earlyActionsMsgs.Remove(data.GameNumber);
                    return true;
                }

                return true;
            }

            earlyActions = null;

            // Once a game's StartHand has been seen, its later messages pass straight through.
            if (_handLoadedGameNumbers.Contains(data.GameNumber))
            {
                return true;
            }

            // Before StartHand, the message is added to the list for its game number, and false
            // tells the caller it was held.
            _earlyActionsMsgs.AddOrAddToList(data.GameNumber, data);
            return false;
        }
    }
}
