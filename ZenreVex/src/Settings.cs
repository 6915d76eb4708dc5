namespace ZenreVex
{
    /// <summary>Program-wide switches read by the evaluators.</summary>
    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        /// <summary>Hand-strength cells are judged on the river hand value alone.</summary>
        public bool ShowHandstrengthPf { get; set; }
    }
}
