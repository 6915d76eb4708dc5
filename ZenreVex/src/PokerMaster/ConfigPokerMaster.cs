using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Config;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// PokerMaster settings: whether the user has a PokerMaster subscription (set at start from the
    /// licence answer) and the folder where the live hand histories are written for the
    /// auto-import.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPokerMaster : SingleFileObject<ConfigPokerMaster>
    {
        private static ConfigPokerMaster instance;

        [ProtoMember(1)]
        public bool IsRelevantToUser;
        [ProtoMember(2)]
        public string HhDirectory = Directories.Root + "\\PokerMasterHH";

        public static ConfigPokerMaster I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigPokerMaster().Load()); }
    }
}
