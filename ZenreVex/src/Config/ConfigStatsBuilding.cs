using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How statistics are built from the imported hands.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigStatsBuilding : SingleFileObject<ConfigStatsBuilding>
    {
        private static ConfigStatsBuilding instance;

        /// <summary>Play-money hands give no statistics.</summary>
        [ProtoMember(1, IsRequired = true)]
        public bool ExcludePlayMoneyHandsFromStats = true;

        public static ConfigStatsBuilding I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigStatsBuilding().Load()); }
    }
}
