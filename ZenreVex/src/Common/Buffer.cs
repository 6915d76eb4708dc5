namespace ZenreVex.Common
{
    /// <summary>
    /// The program's own clipboard for copied editor objects.
    /// </summary>
    public static class Buffer
    {
        private static object data;

        public static void SetData(object value)
        {
            data = value;
        }

        /// <summary>
        /// The copied object when it is a T, else null (default).
        /// </summary>
        public static T GetData<T>()
        {
            return data is T value ? value : default(T);
        }
    }
}
