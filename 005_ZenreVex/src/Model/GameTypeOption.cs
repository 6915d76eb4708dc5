using System;
using ProtoBuf;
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
	}
}
