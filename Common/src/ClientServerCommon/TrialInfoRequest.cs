using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for this computer's trial (identified by its fingerprint).</summary>
    [ProtoContract(SkipConstructor = true)]
    public class TrialInfoRequest : IRequest<TrialInfoAnswer>
    {
        [ProtoMember(1)]
        public string FingerPrint;

        public TrialInfoRequest()
        {
            FingerPrint = new global::Common.FingerPrintProvider().GetFingerPrint();
        }
    }
}
