namespace ZenreVex.Model
{
    /// <summary>
    /// A stored template (TemplatedBackground, TemplatedBorder) as a choice for a Templatable&lt;T&gt;.
    /// </summary>
    public class Template<T>
    {
        public Template(int id, T value)
        {
            Id = id;
            Value = value;
        }

        public int Id { get; }

        public T Value { get; }
    }
}
