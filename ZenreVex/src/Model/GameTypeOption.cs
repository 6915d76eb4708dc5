using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
	/// <summary>
	/// A game type the user keeps statistics and HUD profiles apart for.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class GameTypeOption
	{
		/// <summary>The option of hands that match no configured game type.</summary>
		public static readonly GameTypeOption Unrecognized = new GameTypeOption { Id = 0, GameType = GameType.Empty };

		[ProtoMember(1)]
		public short Id;

		[ProtoMember(2)]
		public GameType GameType;

		[ProtoMember(3)]
		public int HudProfileId;

		/// <summary>Tells regulars from fish in this game type (RegHelper).</summary>
		[ProtoMember(4)]
		public FishRegOption FishRegOption = new FishRegOption();

		/// <summary>The popup profile of this game type's main popups; 0 for none.</summary>
		[ProtoMember(5)]
		public int PopupProfileId;

		public PopupProfile PopupProfile => PopupProfileId.GetEntity<PopupProfile>();

		/// <summary>A short name for lists and logs, e.g. "NL Holdem cash #3".</summary>
		public override string ToString()
		{
			if (GameType == null)
				return "#" + Id;
			string limit = GameType.IsNoLimit ? "NL " : GameType.IsPotLimit ? "PL " : GameType.IsLimit ? "FL " : "";
			string game = GameType.IsHoldem ? "Holdem" : GameType.IsOmaha ? "Omaha" : "any game";
			string kind = GameType.IsCash ? " cash" : GameType.IsTourney ? " tourney" : "";
			return limit + game + kind + " #" + Id;
		}
	}
}
