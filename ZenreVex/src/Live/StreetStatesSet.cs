/*
 * Keeps one hand's per-street state as an ordered list with the newest street last: each deal
 * appends a street, each action joins the last one, and a set built from a parsed hand can be
 * checked against another set street by street.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
	public class StreetStatesSet
	{
		/// <summary>
		/// Not initialized here, so FromHand or the caller must assign it before any other member
		/// is used.
		/// </summary>
		public List<StreetState> StreetActionsSets;

		public StreetState GetLastStreetState()
		{
			if (StreetActionsSets.Count <= 0)
			{
				throw new InvalidOperationException("StreetData is empty");
			}

			return StreetActionsSets[StreetActionsSets.Count - 1];
		}

		public void HandleDeal(DealLive dealLive)
		{
			StreetActionsSets.Add(new StreetState {Street = dealLive.Street.ToStreets()});
		}

		public void HandleAction(ActionLive actionLive)
		{
			// Actions always go to the newest street; a live set opens with the street the hand
			// started on.
			StreetActionsSets.Last().AddAction(actionLive);
		}

		public static StreetStatesSet FromHand(Hand hand, HandStateLive handStateLive)
		{
			return new StreetStatesSet
			{
				StreetActionsSets = hand.StreetDatas.ToList(x => StreetState.FromStreetData(x, handStateLive))
			};
		}

		/// <summary>
		/// Throws on differing street counts before comparing pairs by index, so the first
		/// mismatching street's own check ends the comparison.
		/// </summary>
		public void CompareOrThrow(StreetStatesSet other)
		{
			if (other.StreetActionsSets.Count != StreetActionsSets.Count)
			{
				throw new InvalidHandDataException("Failed to comapre StreetStatesSet: Count");
			}

			for (int i = 0; i < StreetActionsSets.Count; i++)
			{
				StreetActionsSets[i].CompareOrThrow(other.StreetActionsSets[i]);
			}
		}
	}
}
