using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        /// <summary>
        /// IsRequired makes protobuf-net write the field even when it holds And, the zero value.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public HandStrengthOperators Operator;

        /// <summary>The operator in expression form: AndNot is "&amp;!", OrNot "|!".</summary>
        public string ToExpression()
        {
            switch (Operator)
            {
                case HandStrengthOperators.And: return "&";
                case HandStrengthOperators.Or: return "|";
                case HandStrengthOperators.AndNot: return "&!";
                case HandStrengthOperators.OrNot: return "|!";
                // Not, and any other value, gives a bare "!".
                default: return "!";
            }
        }
    }
}
