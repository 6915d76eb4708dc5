/*
 * Describes a tournament format: room, game variant, table size, buy-in, rake, currency and format
 * flags. FromTournamentInfo builds one from a TournamentInfo and stores the buy-in net of rake.
 * ToString turns these fields into a display label. CompareTo orders formats by a fixed sequence
 * of fields.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;

namespace ZenreVex.DataModel
{
    public struct TournamentType: IComparable<TournamentType>, IHasCurrency
    {
        public Rooms Room;
        public bool IsMTT;

        public int TableSize;
        public double? BuyIn;
        public double? Rake;
        public Currencies Currency { get; set; }

        public bool HasBounty;
        public bool IsDoubleOrNothing;
        public bool IsOmaha;
        public bool IsLimit;

        public string UniqueTournamentName;
        /// <summary>
        /// Derived rather than stored: only a PartyPoker tournament with three seats counts as Spin
        /// &amp; Go.
        /// </summary>
        public bool IsSpinNGo => Room == Rooms.PartyPoker && TableSize == 3;

        public static TournamentType FromTournamentInfo(TournamentInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            // BuyIn becomes info.BuyIn minus info.Rake, so 11 and 1 give 10. If either is null,
            // the lifted subtraction yields null, which ToString shows as an unknown buy-in.
            return new TournamentType
            {
                Room = info.Room,
                IsMTT = info.IsMtt ?? false,
                BuyIn = info.BuyIn - info.Rake,
                Rake = info.Rake,
                Currency = info.Currency,
                HasBounty = info.HasBounty,
                IsDoubleOrNothing = info.IsDoubleOrNothing,
                IsOmaha = info.IsOmaha,
                IsLimit = info.IsLimit,
                TableSize = info.TableSize,
                UniqueTournamentName = info.UniqueTournamentName
            };
        }

        public override string ToString()
        {
            string name = null;
            // With an unknown buy-in the rake is not shown. Points put the abbreviation after the
            // amount and also omit the rake.
            if (BuyIn == null) name = Properties.Poker.UnknownBuyin;
            else if (Currency == Currencies.Points)
                name = name + BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
            else
            {
                name = name + Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);

                // Rake is added only when positive, so buy-in 10 with rake 1 renders as 10+1 with
                // the currency abbreviation before each amount.
                if (Rake != null && Rake > 0) name = name + "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
            }

            // A unique name replaces the MTT/STT label and also suppresses the Fifty50 and
            // Knockout tags below.
            if (!string.IsNullOrWhiteSpace(UniqueTournamentName))
                name = name + " " + UniqueTournamentName;
            else name = name + " " + (IsMTT ? "MTT" : "STT");

            if (IsOmaha) name += " Omaha";
            if (IsLimit) name += " LIM";
            // Only PokerStars gets a double-or-nothing tag; other rooms append null, which adds
            // nothing.
            if (IsDoubleOrNothing &&
                string.IsNullOrWhiteSpace(UniqueTournamentName)) name += Room == Rooms.PokerStars ? " Fifty50" : null;
            if (HasBounty && string.IsNullOrWhiteSpace(UniqueTournamentName)) name += " Knockout";
            // Two seats render as ", HU"; six render as ", 6max".
            if (TableSize == 2) name += ", HU";
            else name += string.Format(", {0}max", TableSize);

            return name;
        }

        public int CompareTo(TournamentType other)
        {
            // The first differing field decides, in this order. For each flag, false sorts before
            // true.
            if (IsOmaha != other.IsOmaha) return IsOmaha.CompareTo(other.IsOmaha);
            else if (IsLimit != other.IsLimit) return IsLimit.CompareTo(other.IsLimit);
            else if (IsMTT != other.IsMTT) return IsMTT.CompareTo(other.IsMTT);
            else if (IsDoubleOrNothing != other.IsDoubleOrNothing) return IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
            else if (IsSpinNGo != other.IsSpinNGo) return IsSpinNGo.CompareTo(other.IsSpinNGo);
            else if (HasBounty != other.HasBounty) return HasBounty.CompareTo(other.HasBounty);
            else if (TableSize != other.TableSize) return TableSize.CompareTo(other.TableSize);
            else if (BuyIn != other.BuyIn)
            {
                // A null buy-in sorts first. A non-null value compared with null sorts after it,
                // so the order stays consistent.
                if (BuyIn == null) return -1;
                else return BuyIn.Value.CompareTo(other.BuyIn);
            }
            else if (Rake != other.Rake)
            {
                if (Rake == null) return -1;
                else return Rake.Value.CompareTo(other.Rake);
            }
            else if (Currency != other.Currency) return Currency.CompareTo(other.Currency);
            else if (Room != other.Room) return Room.CompareTo(other.Room);
            else
            {
                // UniqueTournamentName is never compared directly, so types differing only there
                // are ordered by hash code alone.
                int thisHash = GetHashCode(), otherHash = other.GetHashCode();
                return thisHash.CompareTo(otherHash);
            }
        }
    }
}
