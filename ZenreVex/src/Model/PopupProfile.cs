using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PopupProfile : MultiEntity
    {
        /// <summary>
        /// Initialized so that a new profile starts with its own Popup instance.
        /// </summary>
        [ProtoMember(1)]
        public Popup Popup = new Popup();
    }
}
