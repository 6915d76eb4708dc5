using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
	/// <summary>
	/// The hero nicknames learned from the hands (one room may have several) and the hand-history
	/// folders that auto import watches.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[ViewModel(typeof(ConfigHeronamesViewModel))]
	[Config, AutoView]
	public class ConfigHeronames : SingleFileObject<ConfigHeronames>
	{
		private static ConfigHeronames instance;

		[ProtoMember(1)]
		public List<Hero> Heroes = new List<Hero>();
		[ProtoMember(2)]
		public List<FolderModel> HandHistoryFolders = new List<FolderModel>();

		public static ConfigHeronames I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigHeronames().Load()); }

		public bool IsHero(string nickname, Rooms room)
		{
			lock (Heroes)
				return Heroes.Any(x => x.Room == room && x.Nickname == nickname);
		}

		/// <summary>Adds the nickname to the room's heroes.</summary>
		public void SetHeroname(Rooms room, string nickname)
		{
			lock (Heroes)
				if (!IsHero(nickname, room))
					Heroes.Add(new Hero { Room = room, Nickname = nickname });
		}

		/// <summary>
		/// Learns the hero of every auto-imported hand and starts the auto import, which reads the
		/// folders from here on each pass.
		/// </summary>
		public void SubscribeToAutoImport()
		{
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(hand =>
			{
				if (hand.Heroname == null || IsHero(hand.Heroname, hand.Room))
					return;
				SetHeroname(hand.Room, hand.Heroname);
				Save();
			});
			Workflow.Get<AutoImportWorker>()?.Start();
		}

		[ProtoContract]
		public class Hero
		{
			[ProtoMember(1)]
			public Rooms Room;
			[ProtoMember(2)]
			public string Nickname;
		}
	}
}
