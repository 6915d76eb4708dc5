using Common;
using ProtoBuf;
using ProtoBuf.Meta;
using Hand2Note.Config;
using Hand2Note.Data;
using Common.Stats;
using Hand2NoteServer.Stats.Runtime.DataBase;
using Hand2Note.Modes;

namespace ZenreVex.Config
{
    [ViewModel(typeof(PreferedSeatOptionViewModel))]
    [ProtoContract]
    public class PreferedSeatOption
    {
        /// <summary>
        /// Tags 1 and 2 define the serialized format; renumbering them breaks previously stored
        /// options.
        /// </summary>
        [ProtoMember(1)]
        public int TableSize = -1;

        [ProtoMember(2)]
        public int PreferedSeat = -1;
    }
}
