using ProtoBuf;

namespace ZenreVex.Model
{
    public static class ProtoCloneExtensions
    {
        /// <summary>
        /// A deep copy made by writing and reading the object with protobuf.
        /// </summary>
        public static T CloneByProto<T>(this T obj) => Serializer.DeepClone(obj);
    }
}
