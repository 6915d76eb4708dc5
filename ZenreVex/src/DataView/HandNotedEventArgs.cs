/*
 * Bundles a tag Guid, note group number and note text as settable public fields.
 */
using System;

namespace ZenreVex.DataView
{
    public class HandNotedEventArgs
    {
        public Guid TagGuid;
        public int NoteGroupId;
        public String NoteText;

        /// <summary>
        /// Sets nothing, so NoteText stays null until a caller assigns it.
        /// </summary>
        public HandNotedEventArgs()
        {
        }
    }
}
