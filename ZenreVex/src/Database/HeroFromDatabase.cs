/*
 * Holds a hero's nickname, room and byte id as public fields.
 */
using System;

using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class HeroFromDatabase
	{
		#region Properties

		// nickname
		public String Nickname;

		public Rooms Room;

		// hero_id
		public Byte HeroId;

		#endregion Properties
	}
}
