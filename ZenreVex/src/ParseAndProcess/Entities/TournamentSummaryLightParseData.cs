/*
 * Holds four values for one tournament summary: the tournament id, the room, an optional start
 * date and the raw summary text. Each value sits in a private field behind a property whose getter
 * and setter only read or write that field, with no checks or conversion. A null summary text or
 * null start date is stored as given. The class is marked obsolete, so any code that still uses it
 * gets a compiler warning.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Entities
{
    [Obsolete]
    public class TournamentSummaryLightParseData
    {
        private long tournamentId;

        private ZenreVex.Poker.Rooms room;

        /// <summary>
        /// Nullable, so a summary with no known start date keeps null here rather than a default
        /// date.
        /// </summary>
        private DateTime? dateStarted;

        private string summaryText;

        public long TournamentId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tournamentId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                tournamentId = value;
            }
        }

        public ZenreVex.Poker.Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return room;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                room = value;
            }
        }

        public DateTime? DateStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return dateStarted;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                dateStarted = value;
            }
        }

        public string SummaryText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return summaryText;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                summaryText = value;
            }
        }
    }
}
