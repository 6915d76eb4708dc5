using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using Common;
using PokerMasterTraffic;
using Xunit;
using ZenreVex;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class PokerMasterTests
    {
        /// <summary>
        /// Alice raises to 6, bob folds his small blind of 1, and the hero adds 4 to his big blind
        /// of 2. After that, each amount is what that player adds.
        /// </summary>
        private const string ScriptedActions = "Preflop alice Raise 6|Preflop bob Fold 0|Preflop hero Call 4|Flop hero Check 0|Flop alice Bet 10|Flop hero Call 10|"
                                               + "Turn hero Bet 20|Turn alice Call 20|River hero Check 0|River alice Bet 30|River hero Call 30";

        private static readonly SourceDestination Connection = new SourceDestination(PcapWriter.ServerIp, PcapWriter.ServerPort, PcapWriter.ClientIp, PcapWriter.ClientPort);

        private static string Actions(Hand hand) => string.Join("|", hand.StreetDatas.SelectMany(s => s.Actions).Select(a => $"{a.Street} {a.Nickname} {a.Type} {a.Amount}"));

        private static void AssertScriptedHand(Hand hand)
        {
            Assert.Equal("alice bob hero", string.Join(" ", hand.Players.OrderBy(x => x.SeatNmb).Select(x => x.Nickname)));
            Assert.All(hand.Players, x => Assert.Equal(200, x.InitialStacksize));
            Assert.Equal((1, 2), (hand.SBAmount, hand.BBAmount));
            Assert.Equal(ScriptedActions, Actions(hand));
            Assert.Equal("AhKd2c7s9h", hand.Board);
            // 133 = 6 + 6 + bob's 1 preflop, then 10 + 10, 20 + 20 and 30 + 30. The hero put in 6
            // + 10 + 20 + 30 = 66, so he nets 67 and alice loses 66.
            Assert.Equal(133, hand.FinalPotSize, 6);
            Assert.Equal(67, hand.GetPlayer("hero").AmountWonInHand, 6);
            Assert.Equal(-66, hand.GetPlayer("alice").AmountWonInHand, 6);
            Assert.Equal("hero", hand.Heroname);
        }

        private static string TempDir() => Path.Combine(Path.GetTempPath(), "PokerMasterHH" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void FlowManagerRebuildsTheHandAndIgnoresARepeatedMessage()
        {
            // Index 9 places the copy right after the original message at index 8.
            var messages = ScriptedHand.Messages(false);
            // The server sends the flop bet twice.
            messages.Insert(9, ScriptedHand.Messages(false)[8]);

            var manager = new PokerMasterGameFlowManager();
            var results = messages.SelectMany(x => manager.HandleSCState(x).ToList()).ToList();

            // The repeated bet neither completes a second hand nor changes the amounts checked
            // below.
            Assert.Single(results, x => x.IsHandCompleted);
            Assert.True(results.Last().IsHandCompleted);
            AssertScriptedHand(results.Last().Hand);
            // Both players' pocket cards are known once the hand completes.
            Assert.Equal(new[] { "AsKs", "QcQd" }, new[] { "hero", "alice" }.Select(x => results.Last().Hand.GetPlayer(x).PocketCards.AbbreviationAhJs));
        }

        /// <summary>
        /// Without a PokerMaster licence a cash hand is neither saved nor offered to the HUD; a
        /// tournament hand is both, and its hand history reads back.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithoutLicenceOnlyTournamentHandsAreSavedAndShown(bool isTourney)
        {
            // The licence answer is static and shared, so each test resets it to null, meaning no
            // licence.
            PokerMasterLicenseProvider.PokerMasterLicenseAnswer = null;
            var dir = TempDir();
            try
            {
                // The directory is not created up front, so its existence shows whether a hand was
                // saved.
                var module = new LiveModule(new LiveHhSaver { Directory = dir });
                var hudHands = new List<LiveHandEventArgs>();
                module.HandReceived += (s, e) => hudHands.Add(e);

                foreach (var message in ScriptedHand.Messages(isTourney))
                    module.HandleMessage(Connection, message);

                Assert.Equal(isTourney, Directory.Exists(dir));
                Assert.Equal(isTourney ? 1 : 0, hudHands.Count);
                if (!isTourney)
                    return;

                Assert.True(hudHands[0].IsHandCompleted);
                AssertScriptedHand(hudHands[0].Hand);
                // Exactly one history file is written, possibly in a subdirectory.
                var text = File.ReadAllText(Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories).Single());
                var parsed = Hand.FromHandHistoryOrThrow(text);
                Assert.Equal(ScriptedHand.GameNumber, parsed.GameNumber);
                Assert.Equal("alice bob hero", string.Join(" ", parsed.Players.OrderBy(x => x.SeatNmb).Select(x => x.Nickname)));
                // PotWonAtSd is the whole pot of 133, while AmountWonInHand above is the net 67.
                Assert.Equal(133, parsed.GetPlayer("hero").PotWonAtSd, 6);
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The stand-in's capture file has the login, a message the client skips, a segment that
        /// arrives after the next one and a retransmitted (stale) segment.
        /// </summary>
        [Fact]
        public void CaptureOfTheStandInTrafficYieldsTheHand()
        {
            PokerMasterLicenseProvider.PokerMasterLicenseAnswer = null;
            var dir = TempDir();
            var pcap = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pcap");
            var logins = new List<object>();
            // Collects the login messages published while the capture is read.
            Workflow.EventAggregator.GetEvent<PokerMasterLogin>().Subscribe(logins.Add);
            try
            {
                // This is a tournament capture because without a licence only tournament hands
                // reach the HUD and the saver.
                PokerMasterTraffic.Program.Write(pcap, isTourney: true);
                var module = new LiveModule(new LiveHhSaver { Directory = dir });
                var hudHands = new List<LiveHandEventArgs>();
                module.HandReceived += (s, e) => hudHands.Add(e);

                // The assertions right after this expect the hand to be delivered before ReadFile
                // returns.
                module.Capture.ReadFile(pcap);

                var hand = Assert.Single(hudHands);
                AssertScriptedHand(hand.Hand);
                // The hand keeps the server-to-client direction it was read from.
                Assert.Equal(Connection, hand.Connection);
                Assert.Equal(ScriptedHand.HeroUuid, Assert.IsType<SCLogin>(Assert.Single(logins)).Uuid);
                // The login named the hero, whom the hand history marks; the auto-import reads it as a hand of
                // the tournament at table 77.
                var parsed = Hand.FromHandHistoryOrThrow(File.ReadAllText(Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories).Single()), room: Rooms.PokerMaster);
                Assert.Equal("hero", parsed.Heroname);
                Assert.Equal("AsKs", parsed.HeroPlayer.PocketCards.AbbreviationAhJs);
                // The table id doubles as the tournament id, and the table name reads "77".
                Assert.Equal((true, ScriptedHand.TableId, "77", Currencies.Chips), (parsed.IsTourney, parsed.TournamentInfo.TournamentId, parsed.TableName, parsed.Currency));
            }
            finally
            {
                File.Delete(pcap);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
