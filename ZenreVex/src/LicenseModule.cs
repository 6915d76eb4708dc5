using ClientServerCommon;
using Common;

namespace ZenreVex
{
    /// <summary>
    /// Registers the vendor-server client before the start's licence steps: Loader fetches the
    /// concrete EncryptedMessageSender, BuildStatsHelper the IEncryptedMessageSender; both are the
    /// same sender, so the licence checks read the Decryptor of the session Loader opens.
    /// </summary>
    public class LicenseModule
    {
        public void Initialize()
        {
            EncryptedMessageSender sender = new EncryptedMessageSender();
            Workflow.RegisterInstance(sender);
            Workflow.RegisterInstance<IEncryptedMessageSender>(sender);
        }
    }
}
