using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Statistic;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat computed from an expression over other stats.
    /// </summary>
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression Expression;

        /// <summary>True when a filter the expression refers to depends on the board.</summary>
        public bool DependsOnBoard() => ExpressionHelper.GetFilterIds(Expression).Any(id => id.GetFilter()?.DependsOnBoard() == true);

        /// <summary>True when a filter the expression refers to depends on hole cards.</summary>
        public bool DependsOnHoleCardsPs() => ExpressionHelper.GetFilterIds(Expression).Any(id => id.GetFilter()?.DependsOnHoleCardsPs() == true);
    }
}
