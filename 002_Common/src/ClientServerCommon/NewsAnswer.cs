using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The server's answer to a NewsRequest, newest first.</summary>
    [ProtoContract]
    public class NewsAnswer
    {
        [ProtoMember(1)]
        public List<NewsItem> Items = new List<NewsItem>();
    }

    [ProtoContract]
    public class NewsItem
    {
        [ProtoMember(1)]
        public DateTime Date;
        [ProtoMember(2)]
        public string Title;
        [ProtoMember(3)]
        public string Text;
        [ProtoMember(4)]
        public string Url;
    }
}
