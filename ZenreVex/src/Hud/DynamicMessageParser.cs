/*
 * Turns delimited messages from a side program into typed hand events (StartHand, Action and Deal)
 * and groups them into sequences. Parse splits a message on ComplexSplitter, takes the type from
 * the first field and reads the other fields by position. Number formats depend on whether the
 * source is a caption variant. StartHand stores its game number and window handle in a static
 * cache, and Action and Deal messages of the same game take their handle from it.
 */
using Common;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class DynamicMessageParser
    {
        private char _delimiter;
        private const char ComplexSplitter = '\x1F';
        private const char ActionsDelimiter = '\x1E';
        private const char SeatDelimiter = '\x1D';
        /// <summary>
        /// Static, so it is shared by every Parse call; nothing here removes entries, so it grows
        /// with each started hand.
        /// </summary>
        private static Dictionary<long, IntPtr> TablesCache = new Dictionary<long, IntPtr>();

        #region Parse

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            // fields[0] names the type and later positions differ per type; a message with too few
            // fields makes the List indexer throw ArgumentOutOfRangeException.
            var fields = msg.Split(ComplexSplitter).ToList();

            var type = GetMessageType(fields[0]);
            switch (type)
            {
                case DynamicMessageTypes.Action:
                    var action = new ActionMessageData
                    {
                        Type = DynamicMessageTypes.Action,
                        GameNumber = Convert.ToInt64(fields[1]),
                        Nickname = fields[2].Trim(),
                        ActionType = GetActionType(fields[3]),
                        OriginalMessage = msg
                    };

                    if (string.IsNullOrWhiteSpace(action.Nickname))
                        throw new InvalidDataException("Can't read nickname from dynamic action message = '" + msg + "'");

                    action.TableHwnd = TablesCache.GetValue(action.GameNumber);

                    // Fold and Check carry no amount, so fields[4] is read only for other actions.
                    // A blank field gives 0, a caption source sends an integer in hundredths
                    // ("250" gives 2.5), and others send a decimal in invariant culture ("2.5").
                    if (!(action.ActionType == ActionTypes.Fold || action.ActionType == ActionTypes.Check))
                        action.BetAmount = string.IsNullOrWhiteSpace(fields[4]) ? 0 : sideSoftware.IsCaption() ? fields[4].ToInt() / 100.0 : Convert.ToDouble(fields[4], CultureInfo.InvariantCulture);

                    return action;
                case DynamicMessageTypes.StartHand:
                    // Caption sources send the window handle in hex ("1A2B" gives 6699) and blinds
                    // and ante in hundredths; other sources use decimal text.
                    var sh = new StartHandMessageData
                    {
                        Type = DynamicMessageTypes.StartHand,
                        GameNumber = Convert.ToInt64(fields[1]),
                        TableHwnd = sideSoftware.IsCaption() ? new IntPtr(long.Parse(fields[2], NumberStyles.HexNumber)) : new IntPtr(long.Parse(fields[2])),
                        SBAmount = sideSoftware.IsCaption() ? fields[3].ToInt() / 100.0 : Convert.ToDouble(fields[3], CultureInfo.InvariantCulture),
                        BBAmount = sideSoftware.IsCaption() ? fields[4].ToInt() / 100.0 : Convert.ToDouble(fields[4], CultureInfo.InvariantCulture),
                        Ante = sideSoftware.IsCaption() ? fields[5].ToInt() / 100.0 : Convert.ToDouble(fields[5], CultureInfo.InvariantCulture),
                        TableSize = Convert.ToInt32(fields[6]),
                        OriginalMessage = msg
                    };
                    // The hero name occupies field 7 only for captions, which pushes the player
                    // list to field 8.
                    if (sideSoftware.IsCaption())
                        sh.Heroname = fields[7];

                    // Empty entries, such as one after a trailing delimiter, are dropped before
                    // parsing.
                    var players = fields[sideSoftware.IsCaption() ? 8 : 7].Split(ActionsDelimiter).Where(x => !string.IsNullOrEmpty(x));
                    foreach (var plInfo in players)
                    {
                        var pl = ParsePlayer(plInfo, sideSoftware);
                        // ParsePlayer returns null for empty seats, malformed entries and caption
                        // players without a position, so these are left out of Players.
                        if (pl != null)
                            sh.Players.Add(pl);
                    }

                    // Runs after all players are added, so each one gets the ante back once: a
                    // stack of 100 with ante 0.5 becomes 100.5.
                    if (sideSoftware.IsCaption() && sh.Ante > 0)
                        sh.Players.ForEach(x => x.InitialStacksize += sh.Ante);

                    // Dictionary.Add throws ArgumentException if this game number is already
                    // cached, so a repeated StartHand for one game fails here.
                    TablesCache.Add(sh.GameNumber, sh.TableHwnd);

                    return sh;
                case DynamicMessageTypes.Deal:
                    // The street code is shifted by 2 before the cast, so "1" becomes (Streets)3.
                    var dh = new DealMessageData
                    {
                        Type = DynamicMessageTypes.Deal,
                        GameNumber = Convert.ToInt64(fields[1]),
                        Street = (Streets)(Convert.ToInt32(fields[2]) + 2),
                        OriginalMessage = msg
                    };

                    dh.TableHwnd = TablesCache.GetValue(dh.GameNumber);

                    // Appending to null gives the field's text, so this stays null only when the
                    // message has no field after index 2.
                    string boardCardsInfo = null;
                    for (int i = 3; i < fields.Count; i++)
                        boardCardsInfo += fields[i].Trim();
                    // These two caption sources ignore the received cards and use fixed strings:
                    // three cards on the flop and one card on other streets.
                    if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                    {
                        if (dh.Street == Streets.Flop)
                            boardCardsInfo = "AsAdAh";
                        else if (dh.Street == Streets.Turn)
                            boardCardsInfo = "Ac";
                        else
                            boardCardsInfo = "2c";
                    }
                    // The null-conditional call leaves a missing board as null.
                    if (sideSoftware == SideSoftware.WPNTools || sideSoftware == SideSoftware.IPokerTools)
                        boardCardsInfo = boardCardsInfo?.Replace("10", "T");

                    // Cards are parsed for any non-null flop text, but on other streets only when
                    // the text is exactly two characters long, for example "Ac".
                    if (!(boardCardsInfo == null || boardCardsInfo.Length != 2 && dh.Street != Streets.Flop))
                    {
                        var cards = CardExtentions.GetCards(boardCardsInfo.Trim().Remove("\0"));
                        if (cards?.Count > 0)
                            dh.NewBoardCards.AddRange(cards);
                    }

                    return dh;
                default:
                    throw new ArgumentException(fields[0]);
            }
        }

        #endregion

        #region GetMessageType

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            // The comparisons are exact and case-sensitive; any other text throws, so Parse never
            // reaches its default branch through this method.
            if (stroke == "Action")
                return DynamicMessageTypes.Action;

            if (stroke == "StartHand")
                return DynamicMessageTypes.StartHand;

            if (stroke == "Deal")
                return DynamicMessageTypes.Deal;

            throw new ArgumentException(stroke);
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PlayerMessageData ParsePlayer(string stroke, SideSoftware sourceClient)
        {
            // The expected order is seat, nickname, stack, position and playing flag.
            var IpParsData = stroke.Split(SeatDelimiter).ToList();

            // Seats arrive zero-based, so "0" becomes seat 1.
            var pl = new PlayerMessageData { SeatNmb = IpParsData[0].ToInt() + 1 };
            if (IpParsData[1] == "EmptySeat")
                return null;
            pl.Nickname = IpParsData[1].Trim();

            // An entry with only seat and name means a player who is sitting out and has no stack
            // or position.
            if (IpParsData.Count == 2)
            {
                pl.IsSittingOut = true;
                return pl;
            }

            // Entries with three or four fields are dropped.
            if (IpParsData.Count < 5)
                return null;

            pl.InitialStacksize = sourceClient.IsCaption() ? IpParsData[2].ToInt() / 100.0 : Convert.ToDouble(IpParsData[2], CultureInfo.InvariantCulture);

            // A stack of -1 is replaced by 1.
            if (pl.InitialStacksize.IsAlmostEqual(-1, 0.000001))
                pl.InitialStacksize = 1;

            if (sourceClient.IsCaption() && IpParsData[3] == "-1")
                return null;

            pl.Position = GetPositions(IpParsData[3]);
            // The player counts as active only when the flag text contains "1".
            pl.IsSittingOut = !IpParsData[4].Contains("1");

            // A nickname is required only for active players; sitting-out players may have a blank
            // one.
            if (!pl.IsSittingOut && string.IsNullOrWhiteSpace(pl.Nickname))
                throw new InvalidDataException("Can't read nickname from dynamic message stroke = '" + stroke + "'");

            return pl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ActionTypes GetActionType(string actionStr) => 
            // call
            actionStr == "2" ? ActionTypes.Call :
            // bet
            actionStr == "16" ? ActionTypes.Bet :
            // raise
            actionStr == "4" ? ActionTypes.Raise :
            // fold
            actionStr == "\0" || actionStr == "1" ? ActionTypes.Fold :
            // check
            actionStr == "8" ? ActionTypes.Check :
            throw new ArgumentException("in getActionType");

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Positions GetPositions(string posInt) => (Positions)(1 << posInt.ToInt());
    }

    /// <summary>
    /// Holds the hand header and seated players. Its ToString prints the header, then one player
    /// per line.
    /// </summary>
    public class StartHandMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public double SBAmount, BBAmount, Ante;
        public int TableSize;
        public string Heroname;
        public List<PlayerMessageData> Players = new List<PlayerMessageData>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"StartHand, {GameNumber}, {TableHwnd}, {BBAmount}/{SBAmount}{(Ante > 0 ? " ante " + Ante : null)}, {TableSize}max, {Heroname}\n{Players.AggregateToStr(x => x.ToString(), "\n")}";

    }

    /// <summary>
    /// Carries only the fields common to every dynamic message.
    /// </summary>
    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }
    }

    /// <summary>
    /// Keeps a leading message followed by any early actions. Type, FirstMessage and
    /// StartHandMessage all read the first entry, and StartHandMessage is null when that entry is
    /// not a StartHand.
    /// </summary>
    public class DynamicMessagesSequence
    {
        public List<IDynamicMessageData> Messages;

        public int IndexOnTable;
        public int IndexOverall;

        public DynamicMessageTypes Type => Messages.First().Type;
        public bool IsStarupMessage => Type == DynamicMessageTypes.StartHand;
        public IDynamicMessageData FirstMessage => Messages.First();
        public StartHandMessageData StartHandMessage => Messages.First() as StartHandMessageData;
        public string IndexString => $"#{IndexOverall} (#{IndexOnTable})";

        public long GameNumber;
        public IntPtr TableHwnd;

        public SideSoftware SideSoftware;
        public Rooms Room;

        /// <summary>
        /// True only when the constructor was given at least one early action.
        /// </summary>
        public bool ContainsEarlyActions => Messages.Count > 1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicMessagesSequence(IDynamicMessageData msg, List<IDynamicMessageData> earlyActions, SideSoftware sideSoftware, int indexOverall = 0, int indexOnTable = 0)
        {
            // The leading message is always added first, so the First-based properties have an
            // element unless Messages is later replaced.
            Messages = new List<IDynamicMessageData>();
            Messages.Add(msg);
            if (earlyActions?.Count > 0)
                Messages.AddRange(earlyActions);

            GameNumber = msg.GameNumber;
            TableHwnd = msg.TableHwnd;

            SideSoftware = sideSoftware;
            Room = sideSoftware.ToRoom();

            IndexOnTable = indexOnTable;
            IndexOverall = indexOverall;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The count printed after "+" includes the leading message, so one early action shows
            // as "+ 2".
            return $"{Messages.FirstOrDefault()}{(Messages.Count > 1 ? " + " + Messages.Count : null)}; #{IndexOverall} (#{IndexOnTable})";
        }
    }
}
