using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Wraps a value that may be null so that a list (a combo box's items) can hold "none" as an
    /// item; two wrappers of equal values are equal, so the selected one is found in the list.
    /// </summary>
    public class NullableItem<T>
    {
        public NullableItem(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public override bool Equals(object obj)
        {
            return obj is NullableItem<T> other && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }
}
