namespace ZenreVex.DataView.Services
{
    /// <summary>Range text formats of the programs a copied preflop range is pasted into.</summary>
    public enum ExportPreflopRangeFormats
    {
        /// <summary>"AA,KK:0.5,AKs:0.25" — weights as fractions, 1 left out.</summary>
        SimplePostflop,
        /// <summary>"AA,[50]KK,QQ[/50]" — hands grouped by weight in percent, 100 left out.</summary>
        CardrunnersEV
    }
}
