using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Cases and opportunities of each action type of a player's next action after the hit action.
    /// </summary>
    [ProtoContract]
    public class NextHerosActionsStatData : ICloneable<NextHerosActionsStatData>
    {
        [ProtoMember(1)]
        public Dictionary<ActionTypes, int> Cases = new Dictionary<ActionTypes, int>();
        [ProtoMember(2)]
        public Dictionary<ActionTypes, int> Opps = new Dictionary<ActionTypes, int>();

        /// <summary>
        /// Each flag adds 1 to its own map; with neither set nothing changes.
        /// </summary>
        public void Increment(ActionTypes type, bool isCase, bool isOpp)
        {
            Add(Cases, type, isCase ? 1 : 0);
            Add(Opps, type, isOpp ? 1 : 0);
        }

        public NextHerosActionsStatData AddData(NextHerosActionsStatData data)
        {
            data.Cases.ForEach(x => Add(Cases, x.Key, x.Value));
            data.Opps.ForEach(x => Add(Opps, x.Key, x.Value));
            return this;
        }

        /// <summary>
        /// The copy gets new dictionaries, so changing it leaves this object's counts as they are.
        /// </summary>
        public NextHerosActionsStatData Clone() => new NextHerosActionsStatData().AddData(this);

        /// <summary>
        /// A zero count adds no key, so an action type never counted stays absent instead of being
        /// stored as 0.
        /// </summary>
        private static void Add(Dictionary<ActionTypes, int> counts, ActionTypes type, int count)
        {
            if (count != 0)
                counts[type] = (counts.TryGetValue(type, out int old) ? old : 0) + count;
        }
    }

    /// <summary>
    /// The next actions of the player himself (IsHero) and of his villains after the hit action.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet : ICloneable<NextActionStatDataSet>
    {
        [ProtoMember(1)]
        public NextHerosActionsStatData Heros = new NextHerosActionsStatData();
        [ProtoMember(2)]
        public NextHerosActionsStatData Villains = new NextHerosActionsStatData();

        public void Increment(bool isHero, ActionTypes type, bool isCase, bool isOpp)
        {
            (isHero ? Heros : Villains).Increment(type, isCase, isOpp);
        }

        public NextActionStatDataSet AddData(NextActionStatDataSet data)
        {
            Heros.AddData(data.Heros);
            Villains.AddData(data.Villains);
            return this;
        }

        public NextActionStatDataSet Clone() => new NextActionStatDataSet().AddData(this);
    }
}
