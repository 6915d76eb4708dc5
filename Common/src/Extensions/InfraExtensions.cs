using System;
using System.Collections.Generic;
using System.Reflection;
using Gurock.SmartInspect;

namespace Common
{
    public static class InfraExtensions
    {
        /// <summary>
        /// Exceptions from action stop the loop at that item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Removes the first entry holding the value; false when there is none.
        /// </summary>
        public static bool RemoveFirstValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value)
        {
            // Returning right after Remove means the enumerator never advances over the changed
            // dictionary.
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                // The default comparer lets a null value match a null entry.
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                {
                    dictionary.Remove(pair.Key);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Logs, in one entry, the name and value of each field and property of the object that
        /// carries the attribute.
        /// </summary>
        public static void LogObjectByAttrtibutes(this Session session, string title, object instance, Type attributeType)
        {
            // Skips the reflection and formatting when the session logs nothing.
            if (!session.IsOn())
                return;

            using (var context = new InspectorViewerContext())
            {
                if (instance != null)
                {
                    // Private members with the attribute are logged too. Static members never are.
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    foreach (MemberInfo member in instance.GetType().GetMembers(flags))
                    {
                        if (!member.IsDefined(attributeType, true))
                            continue;
                        object value;
                        if (member is FieldInfo field)
                            value = field.GetValue(instance);
                        else if (member is PropertyInfo property && property.GetIndexParameters().Length == 0)
                            value = property.GetValue(instance);
                        else
                            continue;
                        context.AppendKeyValue(member.Name, value == null ? "null" : value.ToString());
                    }
                }
                // Logged even when instance is null, as an empty context.
                session.LogCustomContext(title, LogEntryType.Text, context);
            }
        }
    }
}
