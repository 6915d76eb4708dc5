/*
 * Gives one shared IRegHelper instance, fetched from Workflow on first use and kept in a static
 * field for later reads.
 */
namespace ZenreVex.Database
{
    using System.Runtime.CompilerServices;

    using global::Common;

    public class RegHelperProvider
    {
        private static IRegHelper current;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RegHelperProvider()
        {
        }

        public static IRegHelper Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return current ?? (current = Workflow.Get<IRegHelper>()); }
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
