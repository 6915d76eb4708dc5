namespace Common
{
    /// <summary>A reference to an object that can be shared and re-pointed: who holds the reference sees the new value.</summary>
    public class ObjectReference<T>
    {
        public T Value;

        public ObjectReference(T value)
        {
            Value = value;
        }
    }
}
