using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads the TAttr attribute of every member of TEnum once; GetValue gives null for a member
    /// without it (or for a value that is no member).
    /// </summary>
    public class EnumAttributesCache<TEnum, TAttr> where TEnum : struct where TAttr : Attribute
    {
        private readonly Dictionary<TEnum, TAttr> _cache = new Dictionary<TEnum, TAttr>();

        public EnumAttributesCache()
        {
            foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attr = field.GetCustomAttributes(typeof(TAttr), false).Cast<TAttr>().FirstOrDefault();
                var value = (TEnum) field.GetValue(null);
                if (attr != null && !_cache.ContainsKey(value))
                    _cache.Add(value, attr);
            }
        }

        public TAttr GetValue(TEnum value) => _cache.TryGetValue(value, out var attr) ? attr : null;
    }
}
