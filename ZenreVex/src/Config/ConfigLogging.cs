using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Which optional log sessions are on; LogSessions follows these flags.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigLogging : SingleFileObject<ConfigLogging>
    {
        private static ConfigLogging instance;

        [ProtoMember(1)]
        public bool EnableHudLogging;
        [ProtoMember(2)]
        public bool EnableAutoImportLogging;
        [ProtoMember(3)]
        public bool EnableDatabaseLogging;
        [ProtoMember(4)]
        public bool IsPokerMasterLoggingEnabled;

        /// <summary>
        /// The first read loads the file; later reads return the same object.
        /// </summary>
        public static ConfigLogging I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigLogging().Load()); }
    }
}
