using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Common;

namespace ClientServerCommon
{
    /// <summary>
    /// The client of the vendor server (VendorProtocol). The key exchange sends a fresh RSA public
    /// key; the server answers with a session id and the session's AES key and IV encrypted under
    /// it, which only this client can open: they make the Decryptor for the licence parts of later
    /// answers. While the server can't be reached, requests wait and retry and the observer hears
    /// of the lost connection and of the reconnection.
    /// </summary>
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        public static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(1);
        private const int TimeoutMs = 30000;

        private readonly string _host;
        private readonly int _port;
        private string _sessionId;
        private RSACryptoServiceProvider _rsa;

        public Decryptor Decryptor { get; private set; }

        /// <param name="address">host:port; null for the "VendorServer" setting.</param>
        public EncryptedMessageSender(string address = null)
        {
            VendorProtocol.ParseAddress(address ?? VendorProtocol.ConfiguredAddress, out _host, out _port);
        }

        public Task RequestKeyUntilConnectedAsync(ILoadStatusObserver observer)
        {
            return UntilConnectedAsync(RequestKey, observer);
        }

        public Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequest<TAnswer> request, ILoadStatusObserver observer) where TAnswer : class
        {
            return UntilConnectedAsync(() =>
            {
                object answer = Send(_sessionId, request);
                if (answer is UnknownSessionAnswer)
                {
                    // The server lost the session (it restarted): open a new one and ask again.
                    RequestKey();
                    answer = Send(_sessionId, request);
                }
                return (TAnswer)answer;
            }, observer);
        }

        private async Task<T> UntilConnectedAsync<T>(Func<T> exchange, ILoadStatusObserver observer)
        {
            bool lost = false;
            while (true)
            {
                try
                {
                    T result = await Task.Run(exchange);
                    if (lost)
                        observer?.OnReconnected();
                    return result;
                }
                catch (Exception e) when (e is SocketException || e is IOException)
                {
                    if (!lost)
                        observer?.OnConnectionLost();
                    lost = true;
                }
                await Task.Delay(RetryDelay);
            }
        }

        private Decryptor RequestKey()
        {
            // Made once (slow to generate); each session gets its own AES key under it.
            _rsa = _rsa ?? new RSACryptoServiceProvider(2048);
            var answer = (KeyAnswer)Send(null, new KeyRequest { PublicKeyXml = _rsa.ToXmlString(false) });
            Decryptor = new Decryptor(_rsa.Decrypt(answer.EncryptedKey, true), _rsa.Decrypt(answer.EncryptedIV, true));
            _sessionId = answer.SessionId;
            return Decryptor;
        }

        private object Send(string sessionId, object request)
        {
            using (var client = new TcpClient { ReceiveTimeout = TimeoutMs, SendTimeout = TimeoutMs })
            {
                client.Connect(_host, _port);
                using (NetworkStream stream = client.GetStream())
                {
                    VendorProtocol.Write(stream, new SessionHeader { SessionId = sessionId });
                    VendorProtocol.Write(stream, request);
                    return VendorProtocol.Read(stream);
                }
            }
        }
    }
}
