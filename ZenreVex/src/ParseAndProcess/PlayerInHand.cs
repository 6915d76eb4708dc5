using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A seated player of a hand. The seat data and the blinds posted are set when the hand is
	/// built; everything else is computed by Hand.Process.
	/// </summary>
	public class PlayerInHand
	{
		public PlayerInHand(Hand handInfo)
		{
			Hand = handInfo;
		}

		/// <summary>The hand the player belongs to; set by Hand.Process when built without it.</summary>
		public Hand Hand;

		[Initial] public string Nickname;
		[Initial] public int SeatNmb;
		[Initial] public Positions Position;
		[Initial] public bool IsDealer;
		[Initial] public bool IsHero;
		/// <summary>Stack before antes and blinds.</summary>
		[Initial] public double InitialStacksize;
		[Initial] public bool IsSittingOut;
		/// <summary>The hand's small/big blind, posted in turn.</summary>
		[Initial] public bool PostedSmallBlindFirst;
		[Initial] public bool PostedBigBlindFirst;
		/// <summary>Blinds posted out of turn; a small one is dead money.</summary>
		[Initial] public bool PostedSmallBlindOutOfQueue;
		[Initial] public bool PostedBigBlindOutOfQueue;
		[Initial] public bool PostedStraddle;

		/// <summary>Null while unknown.</summary>
		public IPocketCards PocketCards;

		public PlayerTournamentInfo TournamentInfo = new PlayerTournamentInfo();

		/// <summary>Uncalled bet given back.</summary>
		public double ReturnedBet;
		/// <summary>Everything collected from the pot(s), rake off.</summary>
		public double PotWonAtSd;

		#region Computed by Hand.Process

		/// <summary>Dead money posted: ante and a small blind posted out of turn.</summary>
		public double DeadMoneyPosted;
		/// <summary>Live blind in front of the player when the preflop action starts.</summary>
		public double BlindPosted;

		public double InitialStacksizeInBB;
		public double InitialStacksizeInM;
		public double EffInitialStacksizeInBB;
		public double EffInitialStacksizeInM;
		public double EffStackAmongNextPlayersInBB;
		public double EffStackAmongNextPlayersInM;
		/// <summary>Effective stack when the player first acts voluntarily; null if he never did.</summary>
		public double? EffStackOnFirstAction;
		/// <summary>Effective stack among the players who entered the pot before the player's first
		/// action; null when nobody had.</summary>
		public double? EffStackAmongVpipedOnFirstAction;

		public bool IsFolded;
		public bool IsFirstToActInHand;
		public bool IsWinner;
		public bool WentToSd;
		public bool DidVpip;
		public bool OpenRaisedPreflop;
		public bool Did3betPreflop;
		public bool CalledOpenRaisePreflop;
		public bool Called3betPreflop;
		public bool WasHuOnFlop;
		public Streets? AllinStreet;

		/// <summary>Everything put in the pot (dead money included) less the returned bet.</summary>
		public double InvestmentInHand;
		/// <summary>Net result: collected less invested.</summary>
		public double AmountWonInHand;
		/// <summary>The part of the net result won from the hero (negative: lost to him).</summary>
		public double AmountWonFromHero;
		/// <summary>Expected collect at the all-in less the actual collect.</summary>
		public double AllInEvDiff;
		/// <summary>Share of the main pot the player was expected to win at the all-in; null
		/// without an all-in run-out.</summary>
		public double? WinAllInChance;

		public Positions EstimatedPositionInNextHand;
		public double EstimatedInitialStackInNextHand;
		public double EstimatedEffInitialStackInNextHand;

		#endregion

		public bool IsCardsKnown => PocketCards != null;

		/// <summary>The stack behind as the hand goes on, in big blinds.</summary>
		public double StacksizeInBBDynamic => Hand.BBAmount > 0 ? (InitialStacksize - InvestmentInHand) / Hand.BBAmount : 0;

		/// <summary>The stack behind against the deepest other player still in the hand, in big
		/// blinds; null when nobody else is in.</summary>
		public double? EffStacksizeInBBDynamic
		{
			get
			{
				var others = Hand.Players.Where(x => x != this && !x.IsFolded && !x.IsSittingOut).ToList();
				return others.Count == 0 ? (double?)null : Math.Min(StacksizeInBBDynamic, others.Max(x => x.StacksizeInBBDynamic));
			}
		}

		/// <summary>The stack behind against the hero's, in big blinds; null without a hero in the hand.</summary>
		public double? EffStacksizeVsHeroInBBDynamic
		{
			get
			{
				var hero = Hand.Players.FirstOrDefault(x => x.IsHero);
				return hero == null || hero.IsFolded ? (double?)null : Math.Min(StacksizeInBBDynamic, hero.StacksizeInBBDynamic);
			}
		}

		public PocketCardsHoldem PocketCardsHoldem => PocketCards as PocketCardsHoldem;

		public List<Card> ListCards => PocketCards?.Cards.ToList();

		/// <summary>
		/// Fills the dead money and the live blind the player posts at the start of the hand; a
		/// short stack posts what it has (ante first). The straddle is added by the hand.
		/// </summary>
		public void FillBlinds(double sbAmount, double bbAmount, double ante)
		{
			var stack = InitialStacksize;
			DeadMoneyPosted = Math.Min(ante, stack);
			stack -= DeadMoneyPosted;
			if (PostedSmallBlindOutOfQueue)
			{
				var dead = Math.Min(sbAmount, stack);
				DeadMoneyPosted += dead;
				stack -= dead;
			}

			BlindPosted = Math.Min(PostedBigBlindFirst || PostedBigBlindOutOfQueue ? bbAmount
				: PostedSmallBlindFirst ? sbAmount : 0, stack);
		}

		/// <summary>Everything the player's posts take from his stack, uncapped.</summary>
		public double AmountToInvestIntoBlinds(Hand hand)
		{
			return hand.Ante
				+ (PostedSmallBlindFirst || PostedSmallBlindOutOfQueue ? hand.SBAmount : 0)
				+ (PostedBigBlindFirst || PostedBigBlindOutOfQueue ? hand.BBAmount : 0)
				+ (PostedStraddle ? hand.Straddle : 0);
		}

		/// <summary>Whether the hand's processing marked the player as a regular.</summary>
		public bool IsReg => Hand?.DicNickname_IsReg != null && Hand.DicNickname_IsReg.TryGetValue(Nickname, out var isReg) && isReg;

		public NicknameRoom ToNicknameRoom(Rooms room)
		{
			return Nickname.ToNicknameRoom(room);
		}

		public override string ToString()
		{
			return $"{Nickname} (seat {SeatNmb}, {Position}, {InitialStacksize})";
		}
	}
}
