using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for the subscription of this program's serial key (SerialKeyProvider).</summary>
    [ProtoContract(SkipConstructor = true)]
    public class LicenseInfoRequest : IRequest<LicenseInfoAnswer>
    {
        [ProtoMember(1)]
        public string SerialKey;

        public LicenseInfoRequest()
        {
            SerialKey = SerialKeyProvider.SerialKey?.ToString();
        }
    }
}
