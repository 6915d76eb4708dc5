/*
 * Holds two independent card lists, one per run, exposed as plain read-write properties with no
 * validation.
 */
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace ZenreVex.Replayer
{
	public class ReplayerRunItTwiceBoardState
	{
		/// <summary>
		/// Both lists stay null until their setters are called, since the constructor initializes
		/// neither one.
		/// </summary>
		private List<Card> firstRunCards;

		private List<Card> secondRunCards;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReplayerRunItTwiceBoardState()
		{
		}

		public List<Card> FirstRunCards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.firstRunCards;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Keeps the caller's list reference rather than a copy, so the caller's later
				// edits show through.
				this.firstRunCards = value;
			}
		}

		public List<Card> SecondRunCards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.secondRunCards;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.secondRunCards = value;
			}
		}
	}
}
