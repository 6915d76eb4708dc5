/*
 * Finds the small and big blind seats from the occupied seat numbers and the dealer seat, with two
 * seats handled apart because the button then posts the small blind.
 */
using static JalriVo.Common.ListExtensions;
using JalriVo.Common;
using System.Collections.Generic;
using System;
using System.Linq;

namespace JalriVo.LiveActions
{
	public class HandStatesHelper
    {
        public static int FindBBSeatNmb(List<int> seatNumbers, int dealerSeatNmb)
        {
            if (seatNumbers.Count == 2)
            {
                //Special case with headsup, BB is next after button
                int BBsNumber = seatNumbers.First(x => x != dealerSeatNmb);
                return BBsNumber;
            }
            else
            {
                // In every other case the caller's list is sorted in place, so ascending seat
                // order decides who follows the dealer.
                seatNumbers.Sort();
            }

            // The big blind is the second seat yielded from the dealer's index, while
            // FindSBSeatNmb takes the first.
            return seatNumbers.RoundEnumerateNext(seatNumbers.IndexOf(dealerSeatNmb)).Skip(1).First();
        }
        public static int FindSBSeatNmb(List<int> seatNumbers, int dealerSeatNmb)
        {
            if (seatNumbers.Count == 2)
            {
                //Special case with headsup, SB is the button
                int SBsNumber = seatNumbers.First(x => x == dealerSeatNmb);
                return SBsNumber;
            }
            else
            {
                seatNumbers.Sort();
            }
            return seatNumbers.RoundEnumerateNext(seatNumbers.IndexOf(dealerSeatNmb)).First();
        }
    }
}
