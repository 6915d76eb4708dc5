/*
 * Protobuf-serializable summary of one street for a hand plot: the pot, the pot in big blinds, the
 * board text, the players still in (active plus all-in) and a list of action entries.
 * FromStreetData copies the street fields and then walks the actions in order. Each run of
 * consecutive folds becomes one MultipleFoldsActionHandPlotInfo, and every other action becomes a
 * SingleActionHandPlotInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    [ProtoBuf.ProtoContract]
    public class StreetHandPlotInfo
    {
        [ProtoBuf.ProtoMember(1)]
        public Streets Street;
        [ProtoBuf.ProtoMember(2)]
        public double Pot;
        [ProtoBuf.ProtoMember(3)]
        public double PotInBb;
        [ProtoBuf.ProtoMember(4)]
        public string Board;
        [ProtoBuf.ProtoMember(5)]
        public int PlayersCount;
        /// <summary>
        /// The ProtoMember numbers are the serialized field tags, so changing them changes how
        /// stored data maps to fields.
        /// </summary>
        [ProtoBuf.ProtoMember(6)]
        public List<IActionHandPlotInfo> Actions = new List<IActionHandPlotInfo>();

        public static StreetHandPlotInfo FromStreetData(StreetData streetData)
        {
            var rr = new StreetHandPlotInfo
            {
                Street = streetData.Street,
                Pot = streetData.InitialPot,
                PotInBb = streetData.InitialPotInBB,
                Board                 = streetData.BoardCards?.AggregateToStr(x => x.Abbreviation),
                PlayersCount = streetData.ActivePlayersCount + streetData.PlayersInAllinCount
            };


            var ret = rr;

            int foldsCount = 0;
            var foldActions = new List<ActionInHand>();
            foreach (var action in streetData.Actions)
            {

                if (action.Type == ActionTypes.Fold)
                {


                    foldsCount++;
                    foldActions.Add(action);
                    continue;
                }
                // A non-fold ends a fold run. For example, fold, fold, raise, fold gives a
                // two-fold entry, then the raise, then a one-fold entry added after the loop.
                if (foldsCount > 0)
                {
                    ret.Actions.Add(new MultipleFoldsActionHandPlotInfo { FoldsCount = foldsCount, FoldActions = foldActions.Select(x => SingleActionHandPlotInfo.FromActionInHand(x)).ToList() });
                    // ToList above has already copied the converted folds, so the list can be
                    // cleared and reused for the next run.
                    foldActions.Clear();
                }

                ret.Actions.Add(SingleActionHandPlotInfo.FromActionInHand(action));
                foldsCount = 0;

            }

            if (foldsCount > 0)
            {
                ret.Actions.Add(new MultipleFoldsActionHandPlotInfo { FoldsCount = foldsCount, FoldActions = foldActions.Select(x => SingleActionHandPlotInfo.FromActionInHand(x)).ToList() });
            }

            return ret;
        }
    }
}
