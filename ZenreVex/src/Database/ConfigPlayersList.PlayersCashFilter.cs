/*
 * Holds the protobuf-tagged bounds used to filter cash-game players by hands, VPIP, PFR, winnings
 * and win rates.
 */
using ZenreVex.Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database {
	[ProtoContract]
	public class PlayersCashFilter {
		[ProtoMember(1)]
		public Range HandsRange;
		[ProtoMember(2)]
		public Range VpipRange;
		[ProtoMember(3)]
		public Range PfrRange;
		[ProtoMember(4)]
		public Range WonRange;
		[ProtoMember(5)]
		public Range WonEvRange;
		[ProtoMember(6)]
		public Range WinRateRange;
		[ProtoMember(7)]
		public Range EvWinRateRange;
		[ProtoMember(8)]
		public Range WonFromHeroRange;

		/// <summary>
		/// A filter counts as default only when hands run from zero to infinity, both percentages
		/// span 0–100 and the five money ranges are unbounded both ways.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDefault() {
			return HandsRange.IsZeroToInf &&
				VpipRange.IsFrom0To100 &&
				PfrRange.IsFrom0To100 &&
				WonRange.IsInfToInf &&
				WonEvRange.IsInfToInf &&
				WinRateRange.IsInfToInf &&
				EvWinRateRange.IsInfToInf &&
				WonFromHeroRange.IsInfToInf;
		}

	}
}
