using ProtoBuf.Meta;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The protobuf model that reads and writes the files of version 2.0. It is a model of its own, built from
    /// the attributes of the types in this namespace, so the runtime setup that the program makes on the default
    /// model for its current types never touches the frozen 2.0 format.
    /// </summary>
    public static class ProtobufOldModel
    {
        public static readonly RuntimeTypeModel Model = RuntimeTypeModel.Create();
    }
}
