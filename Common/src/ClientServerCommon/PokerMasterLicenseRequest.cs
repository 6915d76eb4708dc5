using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for the PokerMaster trial of this computer and the PokerMaster subscription of the serial key.</summary>
    [ProtoContract(SkipConstructor = true)]
    public class PokerMasterLicenseRequest : IRequest<PokerMasterLicenseAnswer>
    {
        [ProtoMember(1)]
        public string FingerPrint;
        [ProtoMember(2)]
        public string SerialKey;

        public PokerMasterLicenseRequest()
        {
            FingerPrint = new global::Common.FingerPrintProvider().GetFingerPrint();
            SerialKey = SerialKeyProvider.SerialKey?.ToString();
        }
    }
}
