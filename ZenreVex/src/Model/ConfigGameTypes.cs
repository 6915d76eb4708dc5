using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
	/// <summary>
	/// The game types the user keeps apart, in the order a hand is matched against them.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>
	{
		private static ConfigGameTypes instance;

		[ProtoMember(1)]
		public List<GameTypeOption> GameTypes = new List<GameTypeOption>();

		/// <summary>Set when a profile was switched, so the profiles dialog is shown again.</summary>
		[ProtoMember(2)]
		public bool RequiresProfilesDialog;

		/// <summary>Game types chosen in the HUD before, the latest first.</summary>
		[ProtoMember(3)]
		public List<GameTypeOption> PreviousGameTypesInHud = new List<GameTypeOption>();

		public static ConfigGameTypes I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigGameTypes().Default().Load()); }

		public GameTypeOption FirstGameType => GameTypes.FirstOrDefault();

		public GameTypeOption FindGameType(int id)
		{
			return GameTypes.FirstOrDefault(x => x.Id == id);
		}

		/// <summary>
		/// Hold'em and Omaha, each as cash up to 6 seats, cash of 7 to 10 seats and tournaments.
		/// </summary>
		public ConfigGameTypes Default()
		{
			GameTypes = new List<GameTypeOption>();
			foreach (var isOmaha in new[] {false, true})
			{
				GameTypes.Add(Create(isOmaha, false, new Range(2, 6)));
				GameTypes.Add(Create(isOmaha, false, new Range(7, 10)));
				GameTypes.Add(Create(isOmaha, true, new Range(2, 10)));
			}

			return this;
		}

		private GameTypeOption Create(bool isOmaha, bool isTourney, Range tableSize)
		{
			return new GameTypeOption
			{
				Id = (short)(GameTypes.Count + 1),
				GameType = new GameType
				{
					IsHoldem = !isOmaha,
					IsOmaha = isOmaha,
					IsNoLimitOrPotLimit = true,
					IsCash = !isTourney,
					IsTourney = isTourney,
					TableSizeRange = tableSize,
					PlayersInHandRange = new Range(2, 10),
					BBAmountRange = Range.ZeroToInf,
					AnteRange = Range.ZeroToInf
				}
			};
		}
	}
}
