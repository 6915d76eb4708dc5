namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor element with display conditions that the properties panel edits.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; set; }
    }
}
