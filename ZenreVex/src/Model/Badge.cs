using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.Model
{
    /// <summary>
    /// A mark shown for players whose statistics satisfy StatisticalExpression: a text on a background
    /// or an image from the Images folder.
    /// </summary>
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression StatisticalExpression;
        [ProtoMember(2)]
        public bool IsText;
        [ProtoMember(3)]
        public string Text;
        [ProtoMember(4)]
        public FontOptions FontOptions;
        [ProtoMember(5)]
        public string Background;
        [ProtoMember(6)]
        public BorderOptions Border;
        [ProtoMember(7)]
        public string ImageFileName;

        public string ImageFilePath => Directories.Images + "\\" + ImageFileName;
    }
}
