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
        [ProtoMember(4)]
        public FlopBoard FlopBoardMask;
        [ProtoMember(5)]
        public TurnBoard TurnBoardMask;
        [ProtoMember(6)]
        public RiverBoard RiverBoardMask;

        /// <summary>The cell restricts the board texture on some street.</summary>
        public bool RequiresBoardHit => FlopBoardMask != 0 || TurnBoardMask != 0 || RiverBoardMask != 0;

        public bool DependsOnHandValue => FlopHandValueMask != 0 || TurnHandValueMask != 0 || RiverHandValueMask != 0;
    }
}
