/*
 * Stores the player list settings, including the cash and tournament filters and the expanded and
 * selection flags. It is reached through a lazily loaded shared instance.
 */
using Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    [ProtoContract]
    public class ConfigPlayersList : SingleFileObject<ConfigPlayersList>
    {
        private static ConfigPlayersList instance;
        [ProtoMember(1)]
        public PlayersCashFilter PlayersCashFilter;
        [ProtoMember(2)]
        public PlayersTournametnsFilter PlayersTournamentsFilter;

        /// <summary>
        /// IsRequired makes protobuf-net write this bool even when it is false.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public bool IsExpanded;

        [ProtoMember(4)]
        public bool? IsCashSelected;

        public static ConfigPlayersList I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigPlayersList().Load()); }
    }
}
