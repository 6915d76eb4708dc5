using System.IO;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Opens what the vendor server encrypted for this client: AES with the session's key and IV
    /// (SymmetricCryptHelper), the plain bytes being a protobuf message.
    /// </summary>
    public class Decryptor
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public Decryptor(byte[] key, byte[] iv)
        {
            _key = key;
            _iv = iv;
        }

        /// <summary>Throws CryptographicException when the data was not encrypted with this key.</summary>
        public byte[] Decrypt(byte[] data) => SymmetricCryptHelper.Decrypt(data, _key, _iv);

        /// <summary>The message encrypted in data; null data gives null.</summary>
        public T Decrypt<T>(byte[] data) where T : class
        {
            if (data == null)
                return null;
            using (var stream = new MemoryStream(Decrypt(data)))
                return Serializer.Deserialize<T>(stream);
        }
    }
}
