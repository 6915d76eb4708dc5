namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Not in namespace Common: there it would be found before Linq's Cast by every file inside that namespace.
    /// </summary>
    internal static class ConvertExtensions
    {
        /// <summary>The object as T; throws InvalidCastException when it is not one.</summary>
        public static T Cast<T>(this object obj) => (T)obj;
    }
}
