namespace PopupHudEditor.Popup.Commands.CreateTable
{
    /// <summary>
    /// The size of a new stats table picked in the editor's "new table" popup.
    /// </summary>
    public class CreateTableCommandParameter
    {
        public int Columns { get; set; }

        public int Rows { get; set; }
    }
}
