using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CalsaLia.PokerMasterCore.Packets;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// Knows which hero plays behind each PokerMaster account Uuid seen in the traffic, and turns
    /// the server's byte stream of each connection into room-state messages.
    /// The stream is a sequence of frames: a 4-byte big-endian length of the rest of the frame, a
    /// 2-byte big-endian message id, then the body. A login answer (MessageIdLogin) has a plain
    /// protobuf body (SCLogin) that gives the connection's account and key; a room-state message
    /// (MessageIdRoomStateChange) has a 16-byte IV followed by the AES-CBC encrypted protobuf of
    /// SCGameRoomStateChange. Frames of other ids are skipped.
    /// </summary>
    public class PokerMasterSessionService
    {
        public const ushort MessageIdLogin = 1;
        public const ushort MessageIdRoomStateChange = 2;

        /// <summary>
        /// A longer frame means the stream was joined in the middle of a frame or lost a segment.
        /// </summary>
        public const int MaxFrameLength = 1 << 20;

        private readonly Dictionary<long, string> _heronames = new Dictionary<long, string>();
        private readonly Dictionary<SourceDestination, List<byte>> _streams = new Dictionary<SourceDestination, List<byte>>();
        private readonly Dictionary<SourceDestination, SCLogin> _logins = new Dictionary<SourceDestination, SCLogin>();
        private readonly object _lock = new object();

        /// <summary>
        /// An account logged in on the connection; its hero name is recorded first.
        /// </summary>
        public event Action<SourceDestination, SCLogin> LoggedIn;

        /// <summary>
        /// A room-state message came on a connection whose login (and so key) was not seen, or that
        /// the key does not open; the message is dropped.
        /// </summary>
        public event Action<SourceDestination> KeyNotFound;

        public event Action<SourceDestination, SCGameRoomStateChange> BodyDecrypted;

        /// <summary>
        /// Records the hero name of an account, replacing any earlier one.
        /// </summary>
        public void SetHeroname(long uuid, string heroname)
        {
            lock (_lock)
            {
                _heronames[uuid] = heroname;
            }
        }

        /// <summary>
        /// Null when the account is unknown.
        /// </summary>
        public string FindHeroname(long uuid)
        {
            lock (_lock)
            {
                return _heronames.TryGetValue(uuid, out var heroname) ? heroname : null;
            }
        }

        /// <summary>
        /// Adds the payload of the connection's next TCP segment (in sequence order) and returns
        /// the room-state messages that it completes, each stamped with the Uuid of the account
        /// logged in on the connection.
        /// </summary>
        public List<SCGameRoomStateChange> HandlePacket(SourceDestination connection, byte[] data)
        {
            var messages = new List<SCGameRoomStateChange>();
            lock (_lock)
            {
                if (!_streams.TryGetValue(connection, out var stream))
                    _streams.Add(connection, stream = new List<byte>());
                stream.AddRange(data);

                while (stream.Count >= 6)
                {
                    var length = stream[0] << 24 | stream[1] << 16 | stream[2] << 8 | stream[3];
                    if (length < 2 || length > MaxFrameLength)
                    {
                        // Not at a frame start: drop what is buffered and wait for the next frame.
                        stream.Clear();
                        break;
                    }
                    if (stream.Count < 4 + length)
                        break;

                    var messageId = (ushort)(stream[4] << 8 | stream[5]);
                    var body = stream.GetRange(6, length - 2).ToArray();
                    stream.RemoveRange(0, 4 + length);

                    if (messageId == MessageIdLogin)
                        HandleLogin(connection, Deserialize<SCLogin>(body));
                    else if (messageId == MessageIdRoomStateChange)
                    {
                        var message = DecryptRoomStateChange(connection, body);
                        if (message != null)
                            messages.Add(message);
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Forgets the connection's unread bytes (after a gap in the stream).
        /// </summary>
        public void ResetStream(SourceDestination connection)
        {
            lock (_lock)
            {
                _streams.Remove(connection);
            }
        }

        private void HandleLogin(SourceDestination connection, SCLogin login)
        {
            _logins[connection] = login;
            _heronames[login.Uuid] = login.SShowID;
            LoggedIn?.Invoke(connection, login);
        }

        private SCGameRoomStateChange DecryptRoomStateChange(SourceDestination connection, byte[] body)
        {
            if (!_logins.TryGetValue(connection, out var login))
            {
                KeyNotFound?.Invoke(connection);
                return null;
            }

            byte[] plain;
            try
            {
                using (var aes = Aes.Create())
                using (var decryptor = aes.CreateDecryptor(login.Key, body.Take(16).ToArray()))
                    plain = decryptor.TransformFinalBlock(body, 16, body.Length - 16);
            }
            catch (CryptographicException)
            {
                // The connection's key does not open the body: as good as no key.
                KeyNotFound?.Invoke(connection);
                return null;
            }

            var message = Deserialize<SCGameRoomStateChange>(plain);
            message.Uuid = login.Uuid;
            BodyDecrypted?.Invoke(connection, message);
            return message;
        }

        private static T Deserialize<T>(byte[] body)
        {
            using (var stream = new MemoryStream(body))
                return Serializer.Deserialize<T>(stream);
        }
    }
}
