using System.Runtime.CompilerServices;

namespace ZenreVex.Internal
{
    /// <summary>
    /// Each construction runs the db.cbe call; the predicates are static and need no instance.
    /// </summary>
    internal class ConstantPredicates
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConstantPredicates()
        {
            db.cbe.SLV0fFIsptsZtjvFft17();
        }
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }
    }
}
