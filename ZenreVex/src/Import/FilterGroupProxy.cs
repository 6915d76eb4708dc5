namespace ZenreVex.Import
{
    /// <summary>
    /// This class is like Model FilterGroup class.
    /// </summary>
    public class FilterGroupProxy
    {
        public Model.FilterGroup FilterGroup;

        /// <summary>
        /// Unsigned 16-bit, so at most 65536 distinct ids.
        /// </summary>
        public ushort ShortId;

        /// <summary>
        /// Reference for the filter check proxy.
        /// </summary>
        public global::Common.ObjectReference<FilterCheckProxy> FilterCheckProxy;

        /// <summary>
        /// NoInlining keeps this constructor a separate call in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FilterGroupProxy()
        {
        }
    }
}
