// Stand-in for the capture device (a host): the packets it would have seen, as a pcap file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using PacketDotNet;

namespace PokerMasterTraffic
{
    /// <summary>
    /// Writes a byte stream as the TCP segments of one server-to-client connection in a pcap file
    /// (Ethernet link type), the way a capture device sees them: split in segments, one segment
    /// arriving after the next one and one sent twice. The addresses are documentation addresses.
    /// </summary>
    public static class PcapWriter
    {
        public const int ServerPort = 9188;
        public const int ClientPort = 50123;
        public static readonly IPAddress ServerIp = IPAddress.Parse("203.0.113.5");
        public static readonly IPAddress ClientIp = IPAddress.Parse("192.0.2.20");

        public static void Write(string path, byte[] stream, int segmentSize = 200)
        {
            const uint firstSequenceNumber = 1000;
            var segments = new List<(uint seq, byte[] data)>();
            for (var offset = 0; offset < stream.Length; offset += segmentSize)
                segments.Add((firstSequenceNumber + (uint)offset, stream.Skip(offset).Take(segmentSize).ToArray()));

            if (segments.Count > 3)
            {
                // Segment 1 arrives after segment 2; segment 3 is sent again (a retransmission).
                (segments[1], segments[2]) = (segments[2], segments[1]);
                segments.Insert(4, segments[3]);
            }

            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // Global header: magic, version 2.4, time zone, accuracy, snap length, Ethernet.
                writer.Write(0xa1b2c3d4u);
                writer.Write((ushort)2);
                writer.Write((ushort)4);
                writer.Write(0);
                writer.Write(0u);
                writer.Write(65535u);
                writer.Write(1u);

                var time = new DateTime(2024, 3, 7, 10, 20, 30, DateTimeKind.Utc);
                foreach (var segment in segments)
                {
                    var bytes = Segment(segment.seq, segment.data);
                    time = time.AddMilliseconds(20);
                    var unix = time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    writer.Write((uint)unix.TotalSeconds);
                    writer.Write((uint)(unix.Ticks % TimeSpan.TicksPerSecond / 10));
                    writer.Write((uint)bytes.Length);
                    writer.Write((uint)bytes.Length);
                    writer.Write(bytes);
                }
            }
        }

        private static byte[] Segment(uint sequenceNumber, byte[] data)
        {
            var tcp = new TcpPacket(ServerPort, ClientPort)
            {
                SequenceNumber = sequenceNumber, Acknowledgment = true, Push = true, WindowSize = 65535, PayloadData = data
            };
            var ip = new IPv4Packet(ServerIp, ClientIp) { PayloadPacket = tcp, TimeToLive = 64 };
            var ethernet = new EthernetPacket(PhysicalAddress.Parse("020000000001"), PhysicalAddress.Parse("020000000002"), EthernetType.IPv4) { PayloadPacket = ip };
            ip.UpdateCalculatedValues();
            ip.UpdateIPChecksum();
            tcp.UpdateTcpChecksum();
            return ethernet.Bytes;
        }
    }
}
