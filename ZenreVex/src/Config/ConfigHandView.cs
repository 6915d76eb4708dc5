using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// How a hand view draws a hand: layout of the group, pot and blinds, fonts, colours (colour
    /// strings), amounts in BB or money.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        private static ConfigHandView instance;

        /// <summary>
        /// ProtoMember numbers are the keys in saved files, so changing or reusing one misreads
        /// existing settings. Colours are "#AARRGGBB" strings.
        /// </summary>
        [ProtoMember(1)] public string BackgroundColor = "#FF2B2B2B";
        [ProtoMember(2)] public string InfoColor = "#FFB0B0B0";
        [ProtoMember(3)] public string PotColor = "#FF9E9E9E";
        [ProtoMember(4)] public string GroupColor = "#FFE0C060";
        [ProtoMember(5)] public string ActionColor = "#FFFFFFFF";
        [ProtoMember(6)] public string BlindsActionColor = "#FFA0C0FF";
        [ProtoMember(7)] public double ActionFontSize = 12;
        [ProtoMember(8)] public double HerosActionFontSize = 13;
        [ProtoMember(9)] public double StacksizeFontSize = 10;
        [ProtoMember(10)] public double PotFontSize = 11;
        [ProtoMember(11)] public double GroupFontSize = 11;
        [ProtoMember(12)] public double InfoFontSize = 11;
        [ProtoMember(13)] public double CardLeftMargin = 2;
        [ProtoMember(14)] public bool IsHerosActionBold = true;
        /// <summary>
        /// True hides amounts. False by default.
        /// </summary>
        [ProtoMember(15)] public bool ToNotShowAmount;
        [ProtoMember(16)] public bool AmountInBB = true;
        [ProtoMember(17)] public bool ShowEffStacksize;
        [ProtoMember(18)] public bool ShowAnte;
        [ProtoMember(19)] public bool ShowBlindsLevelBeforeCards;
        [ProtoMember(20)] public bool IsPotInScopes = true;
        [ProtoMember(21)] public bool IsPotAboveBoardCards;
        [ProtoMember(22)] public bool IsPotUnderBoardCards;
        [ProtoMember(23)] public bool IsGroupToTheLeftOfCards;
        [ProtoMember(24)] public bool IsGroupAboveBoardCards;
        [ProtoMember(25)] public bool IsGroupUnderBoardCards;
        [ProtoMember(26)] public bool IsAllActionInOneRow;
        [ProtoMember(27)] public bool IsEveryActionInOneRow;

        /// <summary>
        /// Created and loaded on first access. The check is not locked; later calls return the same
        /// instance.
        /// </summary>
        public static ConfigHandView I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigHandView().Load()); }

        /// <summary>The blinds' (SB, BB, straddle) actions in their own colour, the others in the action colour.</summary>
        public string GetActionForeground(Positions position)
        {
            // Positions is tested as a set of bits, so a position with any of SB, BB or Straddle
            // set takes the blinds colour.
            return (position & (Positions.SB | Positions.BB | Positions.Straddle)) != 0 ? BlindsActionColor : ActionColor;
        }
    }
}
