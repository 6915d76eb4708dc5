using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// One action of a hand. Nickname, Type, Amount and Street are given; the rest is computed by
	/// Hand.Process. Amount: a raise's street total ("raise to"), else the chips the action puts in.
	/// </summary>
	public class ActionInHand
	{
		public string Nickname;
		public ActionTypes Type;
		public double Amount;
		public Streets Street;
		public bool IsAllin;

		/// <summary>The same value as Type.</summary>
		public ActionTypes TypeOfAction
		{
			get => Type;
			set => Type = value;
		}

		#region Computed by Hand.Process

		public Positions Position;
		/// <summary>The last action on the street before this one that was not a fold.</summary>
		public ActionInHand PreviousNonFoldAction;
		/// <summary>Who acts after this action; null when no one does.</summary>
		public PlayerInHand NextPlayerToAct;
		/// <summary>The other players still in the hand when the action is made.</summary>
		public List<string> VillainsLeftInHand = new List<string>();

		/// <summary>Chips the action adds to the pot.</summary>
		public double AmountInvestedByAction;
		public double PotBeforeAction;
		/// <summary>The pot the player can win: others' money counts up to what he can put in.</summary>
		public double EffPotBeforeAction;
		public double AmountToCall;
		/// <summary>The chips the player can put in and have called.</summary>
		public double EffStacksize;
		public double EffStacksizeInBB;
		public double EffStacksizeInM;
		/// <summary>EffStacksize to the amount of the previous non-fold action; 0 without one.</summary>
		public double EffStacksizeToPrevAction;
		/// <summary>Amount, cut down to what can be called.</summary>
		public double AmountEff;
		public double AmountEffInBB;
		public double AmountEffInM;
		/// <summary>AmountEff to EffPotBeforeAction.</summary>
		public double AmountToPot;
		/// <summary>AmountEff to the amount of the previous non-fold action; 0 without one.</summary>
		public double AmountToPrevAction;
		/// <summary>The action puts in (nearly) all of the effective stack.</summary>
		public bool IsAlmostAllin;
		public bool IsRaisePossible;
		/// <summary>What a bet could have put in (same units as a bet's Amount).</summary>
		public Range PossibleBetAmountRange;
		/// <summary>What a raise could have raised to (same units as a raise's Amount).</summary>
		public Range PossibleRaiseAmountRange;

		#endregion

		public override string ToString()
		{
			return $"{Street} {Nickname} {Type} {Amount}{(IsAllin ? " all-in" : null)}";
		}
	}
}
