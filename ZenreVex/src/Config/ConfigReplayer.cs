using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Replayer settings: HUD sync with the real game, big blinds instead of amounts, and the
    /// remembered widths of the full and mini replayer.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        private static ConfigReplayer instance;

        [ProtoMember(1)]
        public bool SynscronizeHUDWithRealGame;
        [ProtoMember(2)]
        public bool ShowBbsInsteadOfAmounts;
        [ProtoMember(3)]
        public double ReplayerWidth;
        [ProtoMember(4)]
        public double MiniReplayerWidth;

        public static ConfigReplayer I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigReplayer().Load()); }
    }
}
