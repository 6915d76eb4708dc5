/*
 * Collects received packets grouped by their source and destination pair and writes each group to
 * its own protobuf file. Packets arrive through OnPacketReceived, and Save writes them out, either
 * when called directly or from a timer that fires every minute. Both methods do nothing unless
 * PokerMaster logging is enabled in the config. The timer runs on a thread-pool thread, so one
 * lock guards the dictionary in both paths.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Common;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Config;
using JalriVo;

namespace ZenreVex.Common
{
    public class PokerMasterTrafficLogger : ITrafficLogger
    {
        /// <summary>
        /// Packets are appended to their pair's list and stay there after a save, so each file
        /// holds every packet gathered for that pair so far.
        /// </summary>
        private readonly Dictionary<SourceDestination, List<PacketReceivedLogged>> _packetsBySourceDestination;
        private readonly string _filesDirectory;
        private readonly object _sync;
        private readonly System.Threading.Timer _timer;

        /// <summary>
        /// The directory must end with a separator. Everything collected is written every minute.
        /// </summary>
        public PokerMasterTrafficLogger(string filesDirectory)
        {
            _filesDirectory = filesDirectory;
            _packetsBySourceDestination = new Dictionary<SourceDestination, List<PacketReceivedLogged>>();
            _sync = new object();
            // The first call comes one minute after construction, then once every minute.
            _timer = new System.Threading.Timer(TimeElapsedCallback, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
        }

        public void OnPacketReceived(PacketReceivedEventArgs e)
        {
            // The setting is read on every call, so switching it takes effect on the next packet.
            if (!ConfigLogging.I.IsPokerMasterLoggingEnabled)
                return;

            lock (_sync)
            {
                var sourceDestination = SourceDestination.FromPacketReceivedArgs(e);

                _packetsBySourceDestination.AddOrAddToList(sourceDestination,
                    PacketReceivedLogged.FromPacketReceivedEventArgs(e));
            }
        }

        public void Save()
        {
            if (!ConfigLogging.I.IsPokerMasterLoggingEnabled)
                return;

            lock (_sync)
            {
                foreach (var kvp in _packetsBySourceDestination)
                {
                    var sourceDestination = kvp.Key;
                    var packets = kvp.Value;
                    // The current local time and the pair's text form are combined, with
                    // restricted characters such as the time's separators replaced so the name is
                    // a valid file name.
                    var fileName = FileHelper.ReplaceRestrictedCharsInFileName($"{DateTime.Now} {sourceDestination}");
                    // The path is plain concatenation, hence the trailing separator the
                    // constructor requires; each file also stores the current ConfigPokerMaster.
                    ProtoHelper.SerializeToFile($"{_filesDirectory}{fileName}",
                        new PacketsLogged
                        {
                            ConfigPokerMaster = PokerMaster.ConfigPokerMaster.I, 
                            SourceDestination = sourceDestination,
                            Packets = packets
                        });

                }
            }
        }

        private void TimeElapsedCallback(object state)
        {
            Save();
        }
    }
}
