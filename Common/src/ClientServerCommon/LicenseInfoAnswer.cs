using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The server's answer to a LicenseInfoRequest: the serial key's SubscriptionInfo, encrypted for this client.</summary>
    [ProtoContract]
    public class LicenseInfoAnswer
    {
        [ProtoMember(1)]
        public byte[] EncryptedSubscriptionInfo;

        /// <summary>Null when the key has no subscription or there is no decryptor.</summary>
        public SubscriptionInfo SubscriptionInfo(Decryptor decryptor) => decryptor?.Decrypt<SubscriptionInfo>(EncryptedSubscriptionInfo);
    }
}
