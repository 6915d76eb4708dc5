using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using PacketDotNet;
using SharpPcap;
using SharpPcap.LibPcap;

namespace ZenreVex.Common
{
    /// <summary>
    /// The capture loop: SharpPcap delivers packets from the selected live devices (or from a
    /// capture file), the filter keeps the TCP packets wanted, and each connection's payloads are
    /// passed on in sequence-number order, logged first. A retransmitted or stale segment is
    /// dropped; a segment that arrives early waits until the gap before it is filled.
    /// </summary>
    public class TrafficCapture : IDisposable
    {
        /// <summary>
        /// Early segments kept per connection; past this the missing one is taken as lost.
        /// </summary>
        private const int MaxBufferedSegments = 64;

        private readonly ITcpPacketFilter _filter;
        private readonly ITrafficLogger _logger;
        private readonly List<ICaptureDevice> _devices = new List<ICaptureDevice>();
        private readonly Dictionary<SourceDestination, uint> _nextSequenceNumbers = new Dictionary<SourceDestination, uint>();
        private readonly Dictionary<SourceDestination, SortedSet<PacketReceivedEventArgs>> _buffers = new Dictionary<SourceDestination, SortedSet<PacketReceivedEventArgs>>();
        private readonly object _sync = new object();

        /// <summary>
        /// A connection's next payload, in order.
        /// </summary>
        public event EventHandler<PacketReceivedEventArgs> PacketReceived;

        /// <summary>
        /// Segments were lost on the connection: the payload that follows does not continue the
        /// one before.
        /// </summary>
        public event Action<SourceDestination> StreamGap;

        public TrafficCapture(ITcpPacketFilter filter, ITrafficLogger logger)
        {
            _filter = filter;
            _logger = logger;
        }

        /// <summary>
        /// Opens the live devices that the selector picks and captures on them in the background.
        /// Needs the packet capture driver (Npcap on Windows).
        /// </summary>
        public void Start(ISharpPCapDeviceSelector selector)
        {
            foreach (var device in selector.SelectDevices(CaptureDeviceList.Instance))
            {
                device.OnPacketArrival += OnPacketArrival;
                device.Open(new DeviceConfiguration { Mode = DeviceModes.Promiscuous, ReadTimeout = 1000 });
                device.Filter = "tcp";
                device.StartCapture();
                _devices.Add(device);
            }
        }

        /// <summary>
        /// Reads a capture file (pcap) to its end through SharpPcap's file device.
        /// </summary>
        public void ReadFile(string path)
        {
            using (var device = new CaptureFileReaderDevice(path))
            {
                device.OnPacketArrival += OnPacketArrival;
                device.Open();
                device.Capture();
            }
        }

        private void OnPacketArrival(object sender, PacketCapture e)
        {
            HandleRawCapture(e.GetPacket());
        }

        public void HandleRawCapture(RawCapture rawCapture)
        {
            var tcp = rawCapture.GetPacket().Extract<TcpPacket>();
            if (tcp == null || !tcp.HasPayloadData || tcp.PayloadData.Length == 0 || !_filter.Proceed(tcp))
                return;

            var ip = (IPPacket)tcp.ParentPacket;
            var packet = new PacketReceivedEventArgs
            {
                Source = new IPEndPoint(ip.SourceAddress, tcp.SourcePort),
                Destination = new IPEndPoint(ip.DestinationAddress, tcp.DestinationPort),
                SequenceNumber = tcp.SequenceNumber,
                Data = tcp.PayloadData,
                Date = rawCapture.Timeval.Date.ToLocalTime()
            };

            lock (_sync)
            {
                foreach (var ordered in Order(packet))
                {
                    _logger?.OnPacketReceived(ordered);
                    PacketReceived?.Invoke(this, ordered);
                }
            }
        }

        private List<PacketReceivedEventArgs> Order(PacketReceivedEventArgs packet)
        {
            var connection = SourceDestination.FromPacketReceivedArgs(packet);
            if (!_buffers.TryGetValue(connection, out var buffer))
            {
                // The first segment seen starts the stream.
                _buffers.Add(connection, buffer = new SortedSet<PacketReceivedEventArgs>(new PokerMasterPacketsBufferComparer()));
                _nextSequenceNumbers[connection] = packet.SequenceNumber;
            }

            var next = _nextSequenceNumbers[connection];
            var ordered = new List<PacketReceivedEventArgs>();
            if (packet.SequenceNumber < next)
                return ordered;

            buffer.Add(packet);
            if (buffer.Count > MaxBufferedSegments && buffer.Min.SequenceNumber != next)
            {
                next = buffer.Min.SequenceNumber;
                StreamGap?.Invoke(connection);
            }

            while (buffer.Count > 0 && buffer.Min.SequenceNumber <= next)
            {
                var first = buffer.Min;
                buffer.Remove(first);
                if (first.SequenceNumber < next)
                    continue;
                ordered.Add(first);
                next = first.SequenceNumber + (uint)first.Data.Length;
            }

            _nextSequenceNumbers[connection] = next;
            return ordered;
        }

        public void Dispose()
        {
            foreach (var device in _devices)
            {
                device.StopCapture();
                device.Close();
            }
            _devices.Clear();
        }
    }
}
