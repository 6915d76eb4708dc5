/*
 * Records one player's state within a live hand as a protobuf-net contract: stack, current bet,
 * last action overall and on the street, pocket cards, and any pot won or bet returned. The
 * action-type properties refuse reads until an action is recorded and mark it known on write. The
 * rest derives a seat record, a copy or a log line.
 */
using System;
using ProtoBuf;
using CalsaLia;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
    /// <summary>
    /// Deserialization skips constructors and field initializers, so members absent from the data
    /// keep their defaults.
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
	public class PlayerFrame
	{
		[ProtoMember(1)]
		public PlayerInfo Player;
		[ProtoMember(2)]
		public Double Stacksize;
		[ProtoMember(3)]
		public Double BetAmount;
		[ProtoMember(4)]
		public LiveActionType LastAction;
		/// <summary>
		/// Tags define the wire format; this one is 7 though declared fourth, and changing any tag
		/// breaks reading stored frames.
		/// </summary>
		[ProtoMember(7)]
		public LiveActionType LastActionOnStreet;
		[ProtoMember(5, IsRequired = false)]
		public IPocketCards PocketCards;
		[ProtoMember(6, IsRequired = false)]
		public Double? PotWon;
		[ProtoMember(8, IsRequired = false)]
		public Double? ReturnedBet;

		public Double StacksizeExceptPotWon
		{
			get
			{
                // Without a pot won the stack is returned unchanged; otherwise, e.g., Stacksize
                // 150 with PotWon 50 gives 100.
                if (PotWon == null)
                    return Stacksize;

				return Stacksize - PotWon.Value;
			}
		}

		public ActionTypes? LastActionType
		{
			get
			{
				// Throws instead of returning null, because null can itself be stored as the
				// action type.
				if (!LastAction.IsKnown)
					throw new InvalidOperationException("LastActionType is not known");

				return LastAction.ActionType;
			}
			set
			{
				// Clearing the bet/raise ambiguity flag makes the written type definitive.
				LastAction.IsKnown = true;
				LastAction.IsUndefinedAmongBetRaise = false;
				LastAction.ActionType = value;
			}
		} 

		public ActionTypes? LastActionOnStreetType
		{
			get
			{
				if (!LastActionOnStreet.IsKnown)
					throw new InvalidOperationException("LastActionOnStreetType is not known");

				return LastActionOnStreet.ActionType;
			}
			set
			{
				LastActionOnStreet.IsKnown = true;
				LastActionOnStreet.IsUndefinedAmongBetRaise = false;
				LastActionOnStreet.ActionType = value;
			}
		} 

		public Boolean IsFolded
		{
			get
			{
				// Throws while LastAction is unknown; only Fold gives true.
				switch (LastActionType)
				{
					case ActionTypes.Fold:
						return true;
					case null:
						return false;
				}
				return false;
			}
		}

		public PlayerSeatInfoLive ToPlayerSeatInfoLive()
		{
			var result = Player.ToPlayerSeatInfoLive();
			result.Stacksize = Stacksize;
            result.PocketCards = PocketCards == null ? null : PocketCards.AbbreviationAhJs;
			return result;
		}

		public PlayerFrame Clone()
		{
			// Only Player is cloned; other members are assigned directly.
			return new PlayerFrame
				{
					Player = Player.Clone(),
					Stacksize = Stacksize,
					BetAmount = BetAmount,
					LastActionOnStreet = LastActionOnStreet,
					PocketCards = PocketCards,
					LastAction = LastAction,
					PotWon = this.PotWon,
					ReturnedBet = ReturnedBet
				};
		}
		
		public override string ToString()
		{
            String result = String.Format("{0} LastAction:{1} on Street:{2} BetAmount:{3}  ({4})",
                Player, LastAction.ToString().ToUpper(), LastActionOnStreet.ToString().ToUpper(), 
                BetAmount, Stacksize);
            // Lifted comparisons are false for null, so only positive amounts are appended.
            if (PotWon > 0)
                result += String.Format(" PotWon={0}", PotWon);
            if (ReturnedBet > 0)
                result += String.Format(" ReturnedBet={0}", ReturnedBet);
            return result;
		}
	}
}
