using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat split by the filter's bet sizing options: per option id its cases, opportunities,
    /// action profit and the player's next action.
    /// </summary>
    [ProtoContract]
    public class BetSizingDataSet : ICloneable<BetSizingDataSet>
    {
        [ProtoMember(1)]
        public List<BetSizingStatData> Datas = new List<BetSizingStatData>();

        public void Increment(int betSizingId, bool isCase, bool isOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            BetSizingStatData data = Datas.GetOrCreate(x => x.BetSizingId == betSizingId, betSizingId);
            data.Cases += isCase ? 1 : 0;
            data.Opps += isOpp ? 1 : 0;
            if (!isCase)
                return;

            data.ActionProfit += actionProfit;
            // As in StatData.Update, the next action counts only after a known hit action: the
            // action taken is a case, its analogs are opportunities (a raise only if it was possible).
            if (hitedActionType != ActionTypes.Unknown && nextHerosAction != null)
            {
                data.NextHerosActions.Increment(nextHerosAction.Type, true, true);
                nextHerosAction.Type.GetAnalogActionTypes()
                    .Where(x => x != ActionTypes.Raise || nextHerosAction.IsRaisePossible)
                    .ForEach(x => data.NextHerosActions.Increment(x, false, true));
            }
        }

        public BetSizingDataSet AddData(BetSizingDataSet dataSet)
        {
            foreach (BetSizingStatData other in dataSet.Datas)
                Datas.GetOrCreate(x => x.BetSizingId == other.BetSizingId, other.BetSizingId).AddData(other);
            return this;
        }

        public BetSizingDataSet Clone() => new BetSizingDataSet().AddData(this);
    }

    [ProtoContract]
    public class BetSizingStatData
    {
        [ProtoMember(1)]
        public int BetSizingId;
        [ProtoMember(2)]
        public int Cases;
        [ProtoMember(3)]
        public int Opps;
        [ProtoMember(4)]
        public double ActionProfit;
        [ProtoMember(5)]
        public NextHerosActionsStatData NextHerosActions = new NextHerosActionsStatData();

        public BetSizingStatData()
        {
        }

        public BetSizingStatData(int betSizingId)
        {
            BetSizingId = betSizingId;
        }

        public BetSizingStatData AddData(BetSizingStatData data)
        {
            Cases += data.Cases;
            Opps += data.Opps;
            ActionProfit += data.ActionProfit;
            NextHerosActions.AddData(data.NextHerosActions);
            return this;
        }
    }
}
