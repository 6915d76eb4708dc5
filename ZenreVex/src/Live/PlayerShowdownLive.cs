/*
 * Protobuf contract pairing a player with pocket cards at showdown, which may be absent.
 */
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    [ProtoContract(SkipConstructor = true)]
	public class PlayerShowdownLive
	{
		[ProtoMember(1)]
		public PlayerInfo Player;

		[ProtoMember(2, IsRequired = false)]
		public IPocketCards PocketCards;
	}
}
