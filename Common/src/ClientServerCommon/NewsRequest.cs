using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>Asks for the news shown in the main window's news feed.</summary>
    [ProtoContract]
    public class NewsRequest : IRequest<NewsAnswer>
    {
    }
}
