using System.Runtime.CompilerServices;

namespace ZenreVex.Internal
{
    /// <summary>
    /// The predicates are static and need no instance.
    /// </summary>
    internal class ConstantPredicates
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConstantPredicates()
        {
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
