/*
 * Reads one player's action from a text stream. The constructor starts an action record carrying
 * the player's nickname, and ReadActionType consumes the next word to set the action's type,
 * returning the same reader so further reads can be chained.
 */
using System;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
	public class ActionStrokeReader
	{
		public ActionParsedData Action;
		public readonly PlayerParsedData Player;
		private readonly StringReader reader;

		public ActionStrokeReader(StringReader reader, PlayerParsedData player)
		{
			this.reader = reader;
			Player = player;
			// A null player gives a null nickname instead of throwing.
			Action = new ActionParsedData { Nickname = player?.Nickname };
		}

		public StringReader Reader
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.reader; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ActionStrokeReader ReadActionType()
		{
			// The word is consumed even when it matches none of the verbs below.
			String str = this.reader.ReadWord();
			if (str == "raise" || str == "raises")
			{
				this.Action.Type = ActionTypes.Raise;
			}
			else if (str == "call" || str == "calls")
			{
				this.Action.Type = ActionTypes.Call;
			}
			else if (str == "fold" || str == "folds")
			{
				this.Action.Type = ActionTypes.Fold;
			}
			else if (str == "bet" || str == "bets")
			{
				this.Action.Type = ActionTypes.Bet;
			}
			else if (str == "check" || str == "checks")
			{
				this.Action.Type = ActionTypes.Check;
			}
			// Any unmatched word leaves Type at its previous value.
			return this;
		}
	}
}
