using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>Hand-history converters that a room's histories need.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HhConvertersAttribute : Attribute
    {
        public List<HhConverters> Converters { get; }

        /// <summary>
        /// With no arguments the list is empty. The array is copied into a new list.
        /// </summary>
        public HhConvertersAttribute(params HhConverters[] converters) => Converters = converters.ToList();
    }
}
