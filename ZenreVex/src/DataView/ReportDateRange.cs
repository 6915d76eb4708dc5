using System;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A period chosen for reports and sessions: one preset, the last N hours or days, or specific
    /// dates. Outside specific dates, DateEnds is the moment the choice was made.
    /// </summary>
    [ProtoContract]
    public class ReportDateRange : IEquatable<ReportDateRange>
    {
        [ProtoMember(1)] public bool AllTime;
        [ProtoMember(2)] public bool Today;
        [ProtoMember(3)] public bool Yesterday;
        [ProtoMember(4)] public bool ThisWeek;
        [ProtoMember(5)] public bool LastWeek;
        [ProtoMember(6)] public bool ThisMonth;
        [ProtoMember(7)] public bool LastMonth;
        [ProtoMember(8)] public bool ThisYear;
        [ProtoMember(9)] public bool LastYear;
        [ProtoMember(10)] public bool IsLastHoursSelected;
        [ProtoMember(11)] public bool IsLastDaysSelected;
        [ProtoMember(12)] public bool IsSpecificDatesSelected;
        [ProtoMember(13)] public int LastHoursCount;
        [ProtoMember(14)] public int LastDaysCount;
        [ProtoMember(15)] public DateTime DateStarts;
        [ProtoMember(16)] public DateTime DateEnds;

        /// <summary>
        /// The span of the chosen option (weeks start on Monday; specific dates include the whole
        /// end day); null when no option is chosen.
        /// </summary>
        public DateRange GetDateRange()
        {
            // "Now" is DateEnds rather than the clock, so a saved choice always gives the same
            // span: the one from the moment it was made.
            var now = DateEnds;
            var today = now.Date;
            // DayOfWeek counts Sunday as 0, so (d + 6) % 7 gives the days since Monday. Wednesday
            // (3) steps back 2 days; Sunday (0) steps back 6.
            var week = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var month = new DateTime(today.Year, today.Month, 1);
            var year = new DateTime(today.Year, 1, 1);
            // The flags are tested in this order, and the first one set wins; any later flags are
            // ignored.
            if (AllTime) return new DateRange(DateTime.MinValue, now);
            if (Today) return new DateRange(today, now);
            // Finished periods run from one midnight to the next boundary; yesterday ends at
            // today's midnight.
            if (Yesterday) return new DateRange(today.AddDays(-1), today);
            if (ThisWeek) return new DateRange(week, now);
            if (LastWeek) return new DateRange(week.AddDays(-7), week);
            if (ThisMonth) return new DateRange(month, now);
            if (LastMonth) return new DateRange(month.AddMonths(-1), month);
            if (ThisYear) return new DateRange(year, now);
            if (LastYear) return new DateRange(year.AddYears(-1), year);
            // A count of 0 gives the zero-length span now..now.
            if (IsLastHoursSelected) return new DateRange(now.AddHours(-LastHoursCount), now);
            if (IsLastDaysSelected) return new DateRange(now.AddDays(-LastDaysCount), now);
            // The end moves to the midnight after DateEnds' day: an end of 5 March 14:00 becomes 6
            // March 00:00.
            if (IsSpecificDatesSelected) return new DateRange(DateStarts.Date, DateEnds.Date.AddDays(1));
            return null;
        }

        /// <summary>
        /// Compares every field, including counts and dates the chosen option does not use. Two
        /// "All time" choices made at different moments are therefore not equal.
        /// </summary>
        public bool Equals(ReportDateRange other) =>
            other != null && AllTime == other.AllTime && Today == other.Today && Yesterday == other.Yesterday &&
            ThisWeek == other.ThisWeek && LastWeek == other.LastWeek && ThisMonth == other.ThisMonth &&
            LastMonth == other.LastMonth && ThisYear == other.ThisYear && LastYear == other.LastYear &&
            IsLastHoursSelected == other.IsLastHoursSelected && IsLastDaysSelected == other.IsLastDaysSelected &&
            IsSpecificDatesSelected == other.IsSpecificDatesSelected && LastHoursCount == other.LastHoursCount &&
            LastDaysCount == other.LastDaysCount && DateStarts == other.DateStarts && DateEnds == other.DateEnds;

        public override bool Equals(object obj) => Equals(obj as ReportDateRange);

        /// <summary>
        /// Only DateEnds is hashed. Equal objects share DateEnds, so this stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() => DateEnds.GetHashCode();
    }

    /// <summary>
    /// A span of time from StartDate to EndDate.
    /// </summary>
    public class DateRange
    {
        public DateRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; }

        public DateTime EndDate { get; }
    }
}
