using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The server's answer to a TrialInfoRequest: the TrialInfo, encrypted for this client.</summary>
    [ProtoContract]
    public class TrialInfoAnswer
    {
        [ProtoMember(1)]
        public byte[] EncryptedTrialInfo;

        /// <summary>Null when the answer holds none or there is no decryptor.</summary>
        public TrialInfo TrialInfo(Decryptor decryptor) => decryptor?.Decrypt<TrialInfo>(EncryptedTrialInfo);
    }
}
