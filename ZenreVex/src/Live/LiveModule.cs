using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using ClientServerCommon;
using Common;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// The PokerMaster live pipeline. Captured server traffic goes through the session service
    /// into room-state messages; each message goes to the hand-history converter of its hand
    /// (PMHandLiveActionConverter -> LiveHandActions -> WPNLiveHhConverter -> LiveHhSaver, into
    /// the folder the auto-import watches) and to the flow manager, whose hands are offered to the
    /// HUD through HandReceived. The PokerMaster licence decides each step.
    /// Loader starts it last (Initialize); it registers itself, the session service and the
    /// connection-to-process provider in Workflow.
    /// </summary>
    public class LiveModule
    {
        private readonly PokerMasterSessionService _sessionService = new PokerMasterSessionService();
        private readonly PokerMasterGameFlowManager _flowManager = new PokerMasterGameFlowManager();
        private readonly Dictionary<(long uuid, long tableId), (PMHandLiveActionConverter converter, LiveHandActions actions)> _hhHands =
            new Dictionary<(long, long), (PMHandLiveActionConverter, LiveHandActions)>();
        private readonly Dictionary<(long uuid, long tableId), Hand> _completedHands = new Dictionary<(long, long), Hand>();
        private readonly object _sync = new object();

        public ILiveHandsSaver HhSaver;
        public ILiveActionHhConverter HhConverter = new WPNLiveHhConverter();
        public TrafficCapture Capture;

        /// <summary>
        /// The HUD's hook: hands the licence lets the HUD show (HudManager subscribes).
        /// </summary>
        public event EventHandler<LiveHandEventArgs> HandReceived;

        public LiveModule() : this(new LiveHhSaver { Directory = ConfigPokerMaster.I.HhDirectory })
        {
        }

        public LiveModule(ILiveHandsSaver hhSaver)
        {
            HhSaver = hhSaver;
            Capture = new TrafficCapture(new PokerMasterTcpTrafficFilter(), new PokerMasterTrafficLogger(LogSessions.LogsDirectory + "\\PokerMaster\\"));
            Capture.PacketReceived += OnPacketReceived;
            Capture.StreamGap += _sessionService.ResetStream;
            _sessionService.LoggedIn += (connection, login) => Workflow.EventAggregator?.GetEvent<PokerMasterLogin>().Publish(login);
            _sessionService.KeyNotFound += connection => Workflow.EventAggregator?.GetEvent<PokerMasterKeyNotFound>().Publish(connection);
            _sessionService.BodyDecrypted += (connection, message) => Workflow.EventAggregator?.GetEvent<PokerMasterPacketBodyDecrypted>().Publish(message);
        }

        /// <summary>
        /// Registers the pipeline and, for a user to whom PokerMaster is relevant, starts capturing
        /// on the devices that carry the emulator's traffic. A capture that cannot start (no
        /// capture driver) is logged and leaves the rest of the program running.
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance(this);
            Workflow.RegisterInstance(_sessionService);
            Workflow.RegisterInstance<INetworkConnectionProcessProvider>(new NetworkConnectionProcessProvider());

            if (!ConfigPokerMaster.I.IsRelevantToUser)
                return;
            try
            {
                Capture.Start(new PokerMasterTrafficDeviceSelector());
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster?.LogException("PokerMaster capture could not start", ex);
            }
        }

        public void OnPacketReceived(object sender, PacketReceivedEventArgs e)
        {
            var connection = SourceDestination.FromPacketReceivedArgs(e);
            try
            {
                foreach (var message in _sessionService.HandlePacket(connection, e.Data))
                    HandleMessage(connection, message);
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster?.LogException($"Failed to handle PokerMaster packet {connection}", ex);
            }
        }

        public void HandleMessage(SourceDestination connection, SCGameRoomStateChange message)
        {
            lock (_sync)
            {
                var answer = PokerMasterLicenseProvider.PokerMasterLicenseAnswer;
                var license = answer?.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
                var trial = answer?.TrialInfo(LicenseProvider.Decryptor);

                var key = (message.Uuid, message.HandStateInfo.TableInfo.TableId);
                foreach (var result in _flowManager.HandleSCState(message))
                {
                    if (result.IsHandCompleted)
                        _completedHands[key] = result.Hand;

                    var info = result.HandState.Info;
                    if (!PokerMasterLicenseProvider.IsHudAllowed(info, license, trial))
                        continue;
                    if (!result.IsHandCompleted && !PokerMasterLicenseProvider.IsDynamicsEnabled(license, trial))
                        continue;
                    HandReceived?.Invoke(this, new LiveHandEventArgs { Hand = result.Hand, HandState = result.HandState, IsHandCompleted = result.IsHandCompleted, Connection = connection });
                }

                // The converter drops the message's empty seats: it gets a copy, so that the flow
                // manager keeps comparing messages of one form.
                try
                {
                    HandleHandHistory(key, Serializer.DeepClone(message), license, trial);
                }
                catch (Exception ex)
                {
                    _hhHands.Remove(key);
                    LogSessions.PokerMaster?.LogException($"Hand history of PokerMaster hand #{message.GameNumber} dropped", ex);
                }
            }
        }

        /// <summary>
        /// One converter per account and table, started by the hand's GameStart. The converter
        /// tells the seats, blinds, results and shown cards; the deals and actions come from the
        /// flow manager's completed hand. At the hand's end the text is saved when the licence
        /// allows it: hands without the hero (mining) also need the mining import.
        /// </summary>
        private void HandleHandHistory((long, long) key, SCGameRoomStateChange message, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            if (message.HandStateInfo.HandState == HandStates.ROOM_GAME_STATE_GameStart
                && (!_hhHands.TryGetValue(key, out var started) || started.actions.GameNumber != message.GameNumber))
            {
                _hhHands[key] = (new PMHandLiveActionConverter(_sessionService), new LiveHandActions { Actions = new List<ILiveAction>() });
            }

            if (!_hhHands.TryGetValue(key, out var hand))
                return;

            hand.actions.Add(hand.converter.HandleStateChange(message).ToList());
            if (!hand.actions.IsEnded)
                return;

            _hhHands.Remove(key);
            if (!_completedHands.TryGetValue(key, out var played) || played.GameNumber != message.GameNumber)
            {
                LogSessions.PokerMaster?.LogWarning($"PokerMaster hand #{message.GameNumber} ended without its actions: no hand history");
                return;
            }
            _completedHands.Remove(key);

            var info = message.ExtractHandInfo();
            if (!PokerMasterLicenseProvider.IsHhSavingAllowed(info, license, trial))
                return;
            // IsMiningImportAllowed takes no trial.
            if (!info.HasHero && !PokerMasterLicenseProvider.IsMiningImportAllowed(license, null))
                return;

            hand.actions.Actions.InsertRange(0, DealsAndActions(played));
            var start = hand.actions.StartHandLive;
            // The text shows the cards of the seats.
            foreach (var shown in hand.actions.Actions.OfType<ShowedCardsLive>())
                start.GetPlayer(shown.SeatNmb).PocketCards = shown.PoketCards;
            HhSaver.SaveLiveHh(HhConverter.Convert(hand.actions).ToString(), start.Date, start.TableName, Rooms.PokerMaster.ToString());
        }

        /// <summary>
        /// The deals and actions of a hand as live actions; a raise tells what it added.
        /// </summary>
        private static IEnumerable<ILiveAction> DealsAndActions(Hand hand)
        {
            foreach (var street in hand.StreetDatas)
            {
                if (street.Street != Streets.Preflop)
                    yield return new DealLive { Street = street.Street.ToStreet(), Board = hand.Board.Substring(0, (int)street.Street * 2) };

                foreach (var action in street.Actions)
                    yield return new JalriVo.ActionLive
                    {
                        SeatNmb = hand.GetPlayer(action.Nickname).SeatNmb,
                        Type = action.Type.ToActionType(),
                        Amount = action.Amount,
                        RaiseAmountDifference = action.Type == ActionTypes.Raise ? action.AmountInvestedByAction : (double?)null,
                        IsAllin = action.IsAllin
                    };
            }
        }
    }
}
