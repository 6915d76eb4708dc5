/*
 * Protobuf-serializable snapshot of a run-it-twice board for the hand plot: the street where it
 * happened, the shared base board and the cards dealt in each run. The ProtoMember numbers 1 to 4
 * identify each field in the serialized data.
 */
using System.Diagnostics.CodeAnalysis;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.ParseAndProcess
{
    [ProtoContract]
    public class RunItTwiceHandPlotInfo
    {
        #region Fields
        [ProtoMember(1)]
        public Streets Street;
        [ProtoMember(2)]
        public string FirstRunCards;
        [ProtoMember(3)]
        public string SecondRunCards;
        [ProtoMember(4)]
        public string BaseBoard;
        #endregion

        #region Methods
        /// <summary>
        /// Copies the four values from a RunItTwiceBoard field by field; a null board throws
        /// NullReferenceException.
        /// </summary>
        public static RunItTwiceHandPlotInfo FromRunItTwiceBoard(RunItTwiceBoard board)
        {
            return new RunItTwiceHandPlotInfo()
            {
                BaseBoard = board.BaseBoard,
                Street = board.RunItTwiceStreet,
                FirstRunCards = board.RunnedCards1,
                SecondRunCards = board.RunnedCards2
            };
        }
        #endregion
    }
}
