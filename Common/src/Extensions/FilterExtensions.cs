using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Common
{
    public static class FilterExtensions
    {
        /// <summary>
        /// Overwrites an existing key instead of throwing, unlike Add.
        /// </summary>
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// Returns false, without throwing, when the key is absent.
        /// </summary>
        public static bool RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.Remove(key);
        }

        /// <summary>Public instance fields marked with TAttribute.</summary>
        public static IEnumerable<FieldInfo> GetFieldsWithAttribute<TAttribute>(this Type type) where TAttribute : Attribute
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(x => x.HasCustomAttribute<TAttribute>());
        }

        public static bool HasCustomAttribute<TAttribute>(this MemberInfo member) where TAttribute : Attribute
        {
            return member.IsDefined(typeof(TAttribute), true);
        }

        /// <summary>
        /// Copies each public instance field of source that differs from a new T's value (an empty
        /// list counts as default) into target.
        /// </summary>
        public static void CopyNonDefaultValuesTo<T>(this T source, T target) where T : new()
        {
            // Defaults come from a new T, so values set by field initialisers count as default.
            var defaults = new T();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(source);
                // Any IList, arrays included, counts as default only when empty, whatever a new T
                // holds. Other values use object.Equals, so boxed value types compare by value.
                bool isDefault = value is IList list ? list.Count == 0 : Equals(value, field.GetValue(defaults));
                // Fields at default stay as they are in target, so this cannot reset a value to
                // its default.
                if (!isDefault)
                    field.SetValue(target, value);
            }
        }
    }
}
