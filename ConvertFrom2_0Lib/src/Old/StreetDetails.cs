using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The players count and initial pot ranges of a 2.0 street; a right bound of -1 means no bound. The defaults
    /// (any count of 2-10 players, any pot) are written too (IsRequired), so a read never mistakes a zero for them.
    /// Tags chosen here (no first-commit file fixes them).
    /// </summary>
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1, IsRequired = true)] public double PlayersLeft = 2;
        [ProtoMember(2, IsRequired = true)] public double PlayersRight = 10;
        [ProtoMember(3, IsRequired = true)] public double InitialPotLeft;
        [ProtoMember(4, IsRequired = true)] public double InitialPotRight = -1;

        public bool IsDefault => PlayersLeft == 2 && PlayersRight == 10 && InitialPotLeft == 0 && InitialPotRight == -1;
    }
}
