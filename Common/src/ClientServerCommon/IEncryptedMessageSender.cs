namespace ClientServerCommon
{
    /// <summary>The client of the vendor server, as far as licence checks need it.</summary>
    public interface IEncryptedMessageSender
    {
        /// <summary>Opens the encrypted parts of the server's answers; null before a session is opened.</summary>
        Decryptor Decryptor { get; }
    }
}
