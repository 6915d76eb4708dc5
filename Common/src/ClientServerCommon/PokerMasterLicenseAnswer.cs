using Gurock.SmartInspect;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The vendor server's answer to a PokerMasterLicenseRequest. The trial and the subscription
    /// come encrypted by the server; only its Decryptor reads them. Either may be absent (null), and
    /// without a Decryptor neither is read.
    /// </summary>
    [ProtoContract]
    public class PokerMasterLicenseAnswer
    {
        [ProtoMember(1)]
        public byte[] EncryptedTrialInfo;
        [ProtoMember(2)]
        public byte[] EncryptedSubscriptionInfo;

        public PokerMasterTrialInfo TrialInfo(Decryptor decryptor) =>
            decryptor?.Decrypt<PokerMasterTrialInfo>(EncryptedTrialInfo);

        public PokerMasterSubscriptionInfo PokerMasterSubscriptionInfo(Decryptor decryptor) =>
            decryptor?.Decrypt<PokerMasterSubscriptionInfo>(EncryptedSubscriptionInfo);

        public void Log(Session session, Decryptor decryptor)
        {
            session.LogMessage($"PokerMaster trial: {TrialInfo(decryptor)?.ToString() ?? "none"}; subscription: {PokerMasterSubscriptionInfo(decryptor)?.ToString() ?? "none"}");
        }
    }
}
