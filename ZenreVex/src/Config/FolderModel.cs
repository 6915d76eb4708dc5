using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ProtoBuf.ProtoContract]
    [ViewModel(typeof(FolderViewModel))]
    public class FolderModel
    {
        /// <summary>
        /// Tag 1 identifies Path in serialized data; renumbering breaks reading saved data.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public string Path;
    }
}
