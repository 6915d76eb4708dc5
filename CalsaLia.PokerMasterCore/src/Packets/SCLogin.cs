using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// The server's answer to an account's login: who logged in and the key that encrypts the
    /// bodies of the room-state messages on this connection from then on.
    /// </summary>
    [ProtoContract]
    public class SCLogin
    {
        [ProtoMember(1)]
        public long Uuid;
        [ProtoMember(2)]
        public string SShowID;
        /// <summary>
        /// AES key (16, 24 or 32 bytes).
        /// </summary>
        [ProtoMember(3)]
        public byte[] Key;
    }
}
