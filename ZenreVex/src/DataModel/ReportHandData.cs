using System;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand of a player as the reports filter and group it. BBAmount and InitialStackSize are in
    /// cents (chips times 100 in tournaments); AmountWon is in the main currency (chips in tournaments).
    /// </summary>
    [ProtoContract]
    public class ReportHandData
    {
        [ProtoMember(1)] public int HandId;
        [ProtoMember(2)] public DateTime Date;
        [ProtoMember(3)] public Rooms Room;
        [ProtoMember(4)] public int BBAmount;
        [ProtoMember(5)] public double BbAmountInDollarsOrChips;
        [ProtoMember(6)] public Currencies Currency;
        [ProtoMember(7)] public bool IsTourney;
        [ProtoMember(8)] public long TournamentId;
        [ProtoMember(9)] public bool IsOmaha;
        [ProtoMember(10)] public bool IsLimit;
        [ProtoMember(11)] public bool IsPotLimit;
        [ProtoMember(12)] public bool IsCap;
        [ProtoMember(13)] public bool IsZoom;
        [ProtoMember(14)] public bool HasStraddle;
        [ProtoMember(15)] public int TableSize;
        [ProtoMember(16)] public int InitialPlayersCount;
        [ProtoMember(17)] public Positions Position;
        [ProtoMember(18)] public Positions? PositionOfFirstRaiser;
        [ProtoMember(19)] public int? HoleCardsCellNmb;
        [ProtoMember(20)] public int InitialStackSize;
        [ProtoMember(21)] public bool IsInPositionFlop;
        [ProtoMember(22)] public bool IsOutOfPositionFlop;
        [ProtoMember(23)] public bool WentToSd;
        /// <summary>The other players dealt in who are not regulars, their positions and the highest VPIP among them.</summary>
        [ProtoMember(24)] public int FishCount;
        [ProtoMember(25)] public Positions FishPositions;
        [ProtoMember(26)] public double MaxFishVpip;
        /// <summary>Neither a fast-fold nor a cap table.</summary>
        [ProtoMember(27)] public bool IsRegularTable;
        [ProtoMember(28)] public double AmountWon;
        [ProtoMember(29)] public double AmountWonInBB;
        [ProtoMember(30)] public double AllinEvInBB;
        /// <summary>The player's first action on preflop, flop, turn and river; Unknown where he had none.</summary>
        [ProtoMember(31)] public ActionTypes[] FirstActionsOnStreets;

        public ActionTypes GetFirstAction(Streets street)
        {
            // The array holds preflop, flop, turn and river in that order, so a street's offset
            // from Preflop is its index. A missing array or a street past its end gives Unknown.
            int index = street - Streets.Preflop;
            return FirstActionsOnStreets != null && index < FirstActionsOnStreets.Length ? FirstActionsOnStreets[index] : ActionTypes.Unknown;
        }

        public static ReportHandData FromHand(Hand hand, PlayerInHand player, int handId, PlayersBaseStatsRepository baseStatsRepository)
        {
            // Players without a position are not dealt in, but the player himself is always kept
            // even without one.
            var dealtIn = hand.Players.Where(x => x.Position != Positions.None || x == player).ToList();
            // A nickname missing from the regulars map counts as a fish, the same as one marked
            // not regular.
            var fishes = dealtIn.Where(x => x != player && !(hand.DicNickname_IsReg.TryGetValue(x.Nickname, out var isReg) && isReg)).ToList();
            // Null when the hand never reached a flop; otherwise the opponents who did not fold
            // preflop.
            var onFlop = hand.StreetDatas.Any(x => x.Street == Streets.Flop) ? dealtIn.Where(x => x != player && !FoldedPreflop(hand, x)).ToList() : null;
            // The Count check matters because All on an empty list is true, which would set both
            // position flags at once. Without a flop, both stay false.
            bool seesFlop = onFlop != null && onFlop.Count > 0 && !FoldedPreflop(hand, player);
            // In position means after every opponent left on the flop; out of position means
            // before every one. The amounts in big blinds divide the unconverted win, so they need
            // no currency: a win of 3 at a 0.5 big blind is 6. MaxFishVpip is 0 with no fish or no
            // stats. FirstActionsOnStreets always has four entries.
            return new ReportHandData
            {
                HandId = handId,
                Date = hand.DatePlayed,
                Room = hand.Room,
                BBAmount = (int)Math.Round(hand.BBAmount * 100),
                BbAmountInDollarsOrChips = hand.IsTourney ? hand.BBAmount : hand.BBAmount.ConvertCurrencies(hand.Currency, Currencies.Dollar),
                Currency = hand.Currency,
                IsTourney = hand.IsTourney,
                TournamentId = hand.TournamentInfo?.TournamentId ?? 0,
                IsOmaha = hand.IsOmaha,
                IsLimit = hand.IsLimit,
                IsPotLimit = hand.IsPotLimit,
                IsCap = hand.IsCap,
                IsZoom = hand.IsZoom,
                HasStraddle = hand.HasStraddle,
                TableSize = hand.TableSize,
                InitialPlayersCount = hand.ActivePlayersCount,
                Position = player.Position,
                PositionOfFirstRaiser = hand.StreetDatas[0].Actions.FirstOrDefault(x => x.Type == ActionTypes.Raise)?.Position,
                HoleCardsCellNmb = player.PocketCardsHoldem?.GetPreflopCellNmb(),
                InitialStackSize = (int)Math.Round(player.InitialStacksize * 100),
                IsInPositionFlop = seesFlop && onFlop.All(x => player.Position.IsInPosition(x.Position, hand.ActivePlayersCount, hand.HasStraddle)),
                IsOutOfPositionFlop = seesFlop && onFlop.All(x => x.Position.IsInPosition(player.Position, hand.ActivePlayersCount, hand.HasStraddle)),
                WentToSd = player.WentToSd,
                FishCount = fishes.Count,
                FishPositions = fishes.Aggregate(Positions.None, (p, x) => p | x.Position),
                MaxFishVpip = fishes.Select(x => baseStatsRepository?.Get(x.Nickname, hand.Room)?.Vpip ?? 0).DefaultIfEmpty(0).Max(),
                IsRegularTable = !hand.IsZoom && !hand.IsCap,
                AmountWon = hand.IsTourney ? player.AmountWonInHand : player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                AmountWonInBB = player.AmountWonInHand / hand.BBAmount,
                AllinEvInBB = (player.AmountWonInHand + player.AllInEvDiff) / hand.BBAmount,
                FirstActionsOnStreets = new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }
                    .Select(s => hand.StreetDatas.FirstOrDefault(x => x.Street == s)?.Actions.FirstOrDefault(x => x.Nickname == player.Nickname)?.Type ?? ActionTypes.Unknown)
                    .ToArray()
            };
        }

        /// <summary>
        /// StreetDatas[0] is taken as preflop here and for the first raiser, so the hand needs at
        /// least one street. Players are matched by nickname.
        /// </summary>
        private static bool FoldedPreflop(Hand hand, PlayerInHand player) =>
            hand.StreetDatas[0].Actions.Any(x => x.Nickname == player.Nickname && x.Type == ActionTypes.Fold);
    }
}
