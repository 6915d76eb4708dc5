using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks whether the client's version is still supported or must be updated, and for the links.</summary>
    [ProtoContract]
    public class VersionInfoRequest : IRequest<VersionInfo>
    {
        [ProtoMember(1)]
        public string CurrentClientVersion;
    }
}
