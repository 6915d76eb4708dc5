using System;

namespace ZenreVex.Model
{
    public class NoteGroup
    {
        public string Title;
        public Guid Id;

        public NoteGroup()
        {
            // Title starts empty rather than null.
            Title = "";
            // No new Guid is generated here; Id stays Guid.Empty until set.
            Id = Guid.Empty;
        }
    }
}
