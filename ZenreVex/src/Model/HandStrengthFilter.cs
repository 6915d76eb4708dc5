using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The hole cards a filter accepts: a preflop range (one flag per starting hand) and a
    /// postflop hand-strength card.
    /// </summary>
    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public bool[] PreflopRange;
        [ProtoMember(2, IsRequired = true)]
        public bool IsFullPreflopRange = true;
        [ProtoMember(3)]
        public HandStrengthCard Card = new HandStrengthCard();

        public bool DependsOnBoard() => Card != null && Card.GetAllCells().Any(x => x.RequiresBoardHit);

        public bool DependsOnHoleCards() => !IsFullPreflopRange || Card != null && Card.GetAllCells().Any(x => x.DependsOnHandValue);
    }
}
