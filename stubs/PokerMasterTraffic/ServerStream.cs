// Stand-in for the PokerMaster server (a host): how it frames and encrypts what it sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using ProtoBuf;

namespace PokerMasterTraffic
{
    /// <summary>
    /// The server's byte stream to one client, in the frames PokerMasterSessionService reads:
    /// 4-byte big-endian length, 2-byte big-endian message id, body. The login answer is plain;
    /// room-state bodies are a 16-byte IV and the AES-CBC encryption with the login's key.
    /// </summary>
    public class ServerStream
    {
        private readonly List<byte> _bytes = new List<byte>();
        private readonly Random _random = new Random(7);
        private byte[] _key;

        public byte[] Bytes => _bytes.ToArray();

        public ServerStream Login(SCLogin login)
        {
            _key = login.Key;
            return Frame(PokerMasterSessionService.MessageIdLogin, Serialize(login));
        }

        public ServerStream RoomStateChange(SCGameRoomStateChange message)
        {
            var iv = new byte[16];
            _random.NextBytes(iv);
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(_key, iv))
            {
                var plain = Serialize(message);
                var body = new List<byte>(iv);
                body.AddRange(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                return Frame(PokerMasterSessionService.MessageIdRoomStateChange, body.ToArray());
            }
        }

        /// <summary>
        /// A message of a kind the client does not decode (it must be skipped).
        /// </summary>
        public ServerStream Other(ushort messageId, byte[] body) => Frame(messageId, body);

        private ServerStream Frame(ushort messageId, byte[] body)
        {
            var length = body.Length + 2;
            _bytes.AddRange(new[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length, (byte)(messageId >> 8), (byte)messageId });
            _bytes.AddRange(body);
            return this;
        }

        private static byte[] Serialize<T>(T message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }
    }
}
