namespace ZenreVex.FilterEditor
{
    public class SelectionInitiatedArgs
    {
        public SelectionInitiatedArgs(object source, bool isControlPressed)
        {
            Source = source;
            IsControlPressed = isControlPressed;
        }

        /// <summary>
        /// The clicked view model.
        /// </summary>
        public object Source { get; }

        public bool IsControlPressed { get; }

        public bool Handled { get; set; }
    }
}
