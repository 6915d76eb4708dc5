/*
 * Groups three FontOptions values as public, mutable fields with no initializers.
 */
using ZenreVex.Common;

namespace ZenreVex.Packages
{
    public class StatFontPolicy
    {
        public FontOptions Primary;
        public FontOptions Usual;
        public FontOptions Secondary;
    }
}
