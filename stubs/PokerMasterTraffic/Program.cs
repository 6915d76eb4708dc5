// Stand-in for the PokerMaster app, its server and the capture device (hosts): writes the traffic of
// the scripted hand as a pcap file, which the program's capture reads with SharpPcap's file device.
using System;
using System.Linq;

namespace PokerMasterTraffic
{
    public static class Program
    {
        /// <summary>
        /// PokerMasterTraffic [file.pcap] [--tourney]: the scripted hand (cash unless --tourney).
        /// </summary>
        public static int Main(string[] args)
        {
            var path = args.FirstOrDefault(x => !x.StartsWith("--")) ?? "pokermaster-hand.pcap";
            Write(path, args.Contains("--tourney"));
            Console.WriteLine($"Wrote {path}");
            return 0;
        }

        public static void Write(string path, bool isTourney)
        {
            var stream = new ServerStream().Login(ScriptedHand.Login()).Other(99, new byte[] { 1, 2, 3 });
            foreach (var message in ScriptedHand.Messages(isTourney))
                stream.RoomStateChange(message);
            PcapWriter.Write(path, stream.Bytes);
        }
    }
}
