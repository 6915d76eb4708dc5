using System;

namespace Common
{
    public static class StatsExtensions
    {
        /// <summary>Runs the action on the object and returns the object (for use inside expressions).</summary>
        public static T Do<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
