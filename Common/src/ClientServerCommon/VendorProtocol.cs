using System;
using System.Configuration;
using System.IO;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>A request to the vendor server whose answer is a TAnswer.</summary>
    public interface IRequest<TAnswer> where TAnswer : class
    {
    }

    /// <summary>Opens a session: the client's RSA public key (XML), under which the server sends the session key.</summary>
    [ProtoContract]
    public class KeyRequest : IRequest<KeyAnswer>
    {
        [ProtoMember(1)]
        public string PublicKeyXml;
    }

    /// <summary>The session's id, and its AES key and IV encrypted (RSA OAEP) with the client's public key.</summary>
    [ProtoContract]
    public class KeyAnswer
    {
        [ProtoMember(1)]
        public string SessionId;
        [ProtoMember(2)]
        public byte[] EncryptedKey;
        [ProtoMember(3)]
        public byte[] EncryptedIV;
    }

    /// <summary>Sent before every request: the session it belongs to (empty for a KeyRequest).</summary>
    [ProtoContract]
    public class SessionHeader
    {
        [ProtoMember(1)]
        public string SessionId;
    }

    /// <summary>The server's answer to a request of a session it doesn't know (e.g. after it restarted).</summary>
    [ProtoContract]
    public class UnknownSessionAnswer
    {
    }

    /// <summary>
    /// The wire format of the vendor server: one TCP connection per request; the client sends a
    /// SessionHeader frame and a request frame, the server one answer frame. A frame is a protobuf
    /// message with a Base128 length prefix whose field number is the message's index in Types plus one.
    /// </summary>
    public static class VendorProtocol
    {
        public const string AddressSetting = "VendorServer";
        public const string DefaultAddress = "127.0.0.1:47315";

        private static readonly Type[] Types =
        {
            typeof(SessionHeader), typeof(UnknownSessionAnswer), typeof(KeyRequest), typeof(KeyAnswer),
            typeof(VersionInfoRequest), typeof(VersionInfo), typeof(TrialInfoRequest), typeof(TrialInfoAnswer),
            typeof(LicenseInfoRequest), typeof(LicenseInfoAnswer), typeof(PokerMasterLicenseRequest),
            typeof(PokerMasterLicenseAnswer), typeof(NewsRequest), typeof(NewsAnswer)
        };

        /// <summary>The "VendorServer" appSetting (host:port), or DefaultAddress.</summary>
        public static string ConfiguredAddress => ConfigurationManager.AppSettings[AddressSetting] ?? DefaultAddress;

        public static void ParseAddress(string address, out string host, out int port)
        {
            int colon = address.LastIndexOf(':');
            host = address.Substring(0, colon);
            port = int.Parse(address.Substring(colon + 1));
        }

        public static void Write(Stream stream, object message)
        {
            int index = Array.IndexOf(Types, message.GetType());
            if (index < 0)
                throw new ArgumentException(message.GetType() + " is not a vendor protocol message");
            Serializer.NonGeneric.SerializeWithLengthPrefix(stream, message, PrefixStyle.Base128, index + 1);
            stream.Flush();
        }

        /// <summary>Throws EndOfStreamException when the other side closed the connection first.</summary>
        public static object Read(Stream stream)
        {
            object message;
            if (!Serializer.NonGeneric.TryDeserializeWithLengthPrefix(stream, PrefixStyle.Base128,
                    tag => tag >= 1 && tag <= Types.Length ? Types[tag - 1] : null, out message))
                throw new EndOfStreamException("The vendor server connection closed without a message");
            return message;
        }
    }
}
