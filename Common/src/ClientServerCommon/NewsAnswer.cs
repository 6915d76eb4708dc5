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

    /// <summary>One news item; properties, which the main window binds.</summary>
    [ProtoContract]
    public class NewsItem
    {
        [ProtoMember(1)]
        public DateTime Date { get; set; }
        [ProtoMember(2)]
        public string Title { get; set; }
        [ProtoMember(3)]
        public string Text { get; set; }
        [ProtoMember(4)]
        public string Url { get; set; }
    }
}
