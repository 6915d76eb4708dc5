using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand-strength expression as a flat list of cells, nested cards and operators, read left to
    /// right as written (e.g. cell, And, Not, card).
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
        [ProtoMember(1)]
        public List<ProtoObject> Items = new List<ProtoObject>();

        /// <summary>Every cell of this card and of its nested cards.</summary>
        public IEnumerable<HandStrengthCardCell> GetAllCells()
        {
            return Items.SelectMany(x => x is HandStrengthCard card ? card.GetAllCells() : x is HandStrengthCardCell cell ? new[] { cell } : Enumerable.Empty<HandStrengthCardCell>());
        }
    }
}
