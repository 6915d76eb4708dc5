using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One condition of a hand-strength card: per street, the hand values and board textures that
    /// match (a zero mask matches anything on that street).
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
        [ProtoMember(1)]
        public HandValues FlopHandValueMask;
        [ProtoMember(2)]
        public HandValues TurnHandValueMask;
        [ProtoMember(3)]
        public HandValues RiverHandValueMask;
        public FlopBoard FlopBoardMask;
        public TurnBoard TurnBoardMask;
        public RiverBoard RiverBoardMask;

        // The board flags reach bit 31 and above, which protobuf-net can't write as an enum (32-bit):
        // they are saved as their 64-bit values under the same tags.
        [ProtoMember(4)]
        private long FlopBoardMaskValue { get => (long)FlopBoardMask; set => FlopBoardMask = (FlopBoard)value; }
        [ProtoMember(5)]
        private long TurnBoardMaskValue { get => (long)TurnBoardMask; set => TurnBoardMask = (TurnBoard)value; }
        [ProtoMember(6)]
        private long RiverBoardMaskValue { get => (long)RiverBoardMask; set => RiverBoardMask = (RiverBoard)value; }

        /// <summary>The cell restricts the board texture on some street.</summary>
        public bool RequiresBoardHit => FlopBoardMask != 0 || TurnBoardMask != 0 || RiverBoardMask != 0;

        public bool DependsOnHandValue => FlopHandValueMask != 0 || TurnHandValueMask != 0 || RiverHandValueMask != 0;
    }
}
