/*
 * Holds a cumulative snapshot of win-graph totals at one date, stored with protobuf-net, and
 * converts to and from WinGraphVector differences. A vector plus a date gives a point. Subtracting
 * two points gives the vector between them. Add folds a vector or another point into this one in
 * place. None of the conversions or Add reads or sets AverageTablesCount, and Add never changes
 * Date.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// The ProtoMember tags below fix the wire format, so renumbering or reusing a tag would
	/// misread data saved under the old numbers.
	/// </summary>
	[ProtoContract]
	public class WinGraphPoint
	{
		[ProtoMember(1)]
		public DateTime Date;

		[ProtoMember(2)]
		public int HandsCount;

		[ProtoMember(3)]
		public double AmountWon;

		[ProtoMember(4)]
		public double AmountWonAtSD;

		[ProtoMember(5)]
		public double AmountWonWithoutSD;

		[ProtoMember(6)]
		public double AllinEV;

		[ProtoMember(7)]
		public double AmountWonInBB;

		[ProtoMember(8)]
		public double AmountWonAtSDInBB;

		[ProtoMember(9)]
		public double AmountWonWithoutSDInBB;

		[ProtoMember(10)]
		public double AllinEVInBB;

		[ProtoMember(11)]
		public double AverageTablesCount;

		[ProtoMember(12)]
		public TimeSpan TimePlayed;

		/// <summary>
		/// AverageTablesCount is not copied, so the new point holds 0 there whatever the source
		/// was.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
		{
			return new WinGraphPoint
			{
				Date = date,
				HandsCount = vector.HandsCount,
				AmountWon = vector.AmountWon,
				AmountWonAtSD = vector.AmountWonAtSD,
				AmountWonWithoutSD = vector.AmountWonWithoutSD,
				AllinEV = vector.AllinEV,
				AmountWonInBB = vector.AmountWonInBB,
				AmountWonAtSDInBB = vector.AmountWonAtSDInBB,
				AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB,
				AllinEVInBB = vector.AllinEVInBB,
				TimePlayed = vector.TimePlayed
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WinGraphVector operator -(WinGraphPoint point1, WinGraphPoint point2)
		{
			// Period is the gap between the two dates, and every other field is a plain
			// difference, e.g. HandsCount 500 minus 200 gives 300. AverageTablesCount takes no
			// part.
			WinGraphVector result = default(WinGraphVector);
			result.Period = point1.Date - point2.Date;
			result.HandsCount = point1.HandsCount - point2.HandsCount;
			result.AmountWon = point1.AmountWon - point2.AmountWon;
			result.AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD;
			result.AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD;
			result.AllinEV = point1.AllinEV - point2.AllinEV;
			result.AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB;
			result.AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB;
			result.AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB;
			result.AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB;
			result.TimePlayed = point1.TimePlayed - point2.TimePlayed;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphPoint Add(WinGraphVector vector)
		{
			// Changes this instance and returns it for chaining, so any other holder of the same
			// reference sees the new totals.
			HandsCount += vector.HandsCount;
			AmountWon += vector.AmountWon;
			AllinEV += vector.AllinEV;
			AmountWonAtSD += vector.AmountWonAtSD;
			AmountWonWithoutSD += vector.AmountWonWithoutSD;
			AllinEVInBB += vector.AllinEVInBB;
			AmountWonInBB += vector.AmountWonInBB;
			AmountWonWithoutSDInBB += vector.AmountWonWithoutSDInBB;
			AmountWonAtSDInBB += vector.AmountWonAtSDInBB;
			TimePlayed += vector.TimePlayed;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphPoint Add(WinGraphPoint point)
		{
			// Sums every field except Date and AverageTablesCount, so the result keeps this
			// point's own date.
			HandsCount += point.HandsCount;
			AmountWon += point.AmountWon;
			AllinEV += point.AllinEV;
			AmountWonAtSD += point.AmountWonAtSD;
			AmountWonWithoutSD += point.AmountWonWithoutSD;
			AllinEVInBB += point.AllinEVInBB;
			AmountWonInBB += point.AmountWonInBB;
			AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
			AmountWonAtSDInBB += point.AmountWonAtSDInBB;
			TimePlayed += point.TimePlayed;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinGraphVector ToVector()
		{
			// Period is left at its default, since a single point has no second date to measure a
			// gap from.
			WinGraphVector result = default(WinGraphVector);
			result.AmountWon = AmountWon;
			result.AllinEV = AllinEV;
			result.AmountWonAtSD = AmountWonAtSD;
			result.AmountWonWithoutSD = AmountWonWithoutSD;
			result.AllinEVInBB = AllinEVInBB;
			result.AmountWonInBB = AmountWonInBB;
			result.AmountWonWithoutSDInBB = AmountWonWithoutSDInBB;
			result.AmountWonAtSDInBB = AmountWonAtSDInBB;
			result.TimePlayed = TimePlayed;
			result.HandsCount = HandsCount;
			return result;
		}
	}
}
