// Stand-in for the vendor's server (licences, trials, updates, news), which is not rebuilt: it speaks
// the protocol of ClientServerCommon.EncryptedMessageSender on 127.0.0.1, hands out session keys,
// reports every client version as supported and not required, serves links and news, and answers
// every trial, licence, subscription and PokerMaster licence request with nothing granted.
// It never grants; no setting changes that.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ClientServerCommon;
using ProtoBuf;

namespace VendorServer
{
    public class Program
    {
        /// <summary>VendorServer [port]; without one, the port of the "VendorServer" setting.</summary>
        public static void Main(string[] args)
        {
            string host;
            int port;
            VendorProtocol.ParseAddress(VendorProtocol.ConfiguredAddress, out host, out port);
            if (args.Length > 0)
                port = int.Parse(args[0]);

            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("Vendor server stand-in listening on 127.0.0.1:" + server.Port + "; Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    public class Server : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly ConcurrentDictionary<string, Aes> _sessions = new ConcurrentDictionary<string, Aes>();

        /// <param name="port">0 for any free port.</param>
        public Server(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    var header = (SessionHeader)VendorProtocol.Read(stream);
                    object request = VendorProtocol.Read(stream);
                    VendorProtocol.Write(stream, Answer(header.SessionId, request));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Request failed: " + e.Message);
                }
            }
        }

        private object Answer(string sessionId, object request)
        {
            if (request is KeyRequest)
                return OpenSession(((KeyRequest)request).PublicKeyXml);
            if (request is VersionInfoRequest)
                return VersionInfo(((VersionInfoRequest)request).CurrentClientVersion);
            if (request is NewsRequest)
                return News();

            Aes aes;
            if (sessionId == null || !_sessions.TryGetValue(sessionId, out aes))
                return new UnknownSessionAnswer();
            if (request is TrialInfoRequest)
                return new TrialInfoAnswer { EncryptedTrialInfo = Encrypt(aes, new TrialInfo { IsActive = false, DaysLeft = 0 }) };
            if (request is LicenseInfoRequest)
                return new LicenseInfoAnswer();
            if (request is PokerMasterLicenseRequest)
                return new PokerMasterLicenseAnswer();
            throw new InvalidDataException("Not a request: " + request.GetType());
        }

        private KeyAnswer OpenSession(string publicKeyXml)
        {
            Aes aes = Aes.Create();
            string sessionId = Guid.NewGuid().ToString();
            _sessions[sessionId] = aes;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKeyXml);
                return new KeyAnswer { SessionId = sessionId, EncryptedKey = rsa.Encrypt(aes.Key, true), EncryptedIV = rsa.Encrypt(aes.IV, true) };
            }
        }

        private static byte[] Encrypt(Aes aes, object message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(stream, message);
                return SymmetricCryptHelper.Encrypt(stream.ToArray(), aes.Key, aes.IV);
            }
        }

        /// <summary>The client's version is the current one; every link points at a page named after its field.</summary>
        private static VersionInfo VersionInfo(string clientVersion)
        {
            var info = new VersionInfo { IsUnsupported = false, IsRequired = false, CurrentVersion = clientVersion };
            foreach (FieldInfo field in typeof(VersionInfo).GetFields())
                if (field.FieldType == typeof(string) && field.Name.Contains("Url"))
                    field.SetValue(info, "https://example.com/calsalia/" + field.Name);
            return info;
        }

        private static NewsAnswer News()
        {
            var answer = new NewsAnswer();
            answer.Items.Add(new NewsItem { Date = DateTime.Today, Title = "Local vendor server", Text = "This news comes from the vendor server stand-in.", Url = "https://example.com/calsalia/news" });
            return answer;
        }
    }
}
