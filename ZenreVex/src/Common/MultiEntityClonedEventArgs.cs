namespace ZenreVex.Common
{
    /// <summary>
    /// The entity that was cloned and its new copy, published with MultiEntityCloned.
    /// </summary>
    public class MultiEntityClonedEventArgs<T>
    {
        public MultiEntityClonedEventArgs(T original, T clone)
        {
            Original = original;
            Clone = clone;
        }

        public T Original { get; }

        public T Clone { get; }
    }
}
