using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        /// <summary>All members of the enum in value order.</summary>
        public static IEnumerable<T> GetValues<T>() where T : struct => Enum.GetValues(typeof(T)).Cast<T>();
    }
}
