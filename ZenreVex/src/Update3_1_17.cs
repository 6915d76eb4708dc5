/*
 * On the first run after updating to this version, the older "do not display" preflop diagram
 * flags are turned into the newer alternative-range display settings, which are then saved.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Config;


namespace ZenreVex
{
    public class Update3_1_17 : IUpdateStartupHandler
    {
        public string Version => "3.1.17";



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUpdatedFirstRun()
        {
            // The "at all" flag overrides each per-place flag: when it is true, all three display
            // settings become false, whatever the HUD or popup flags say.
            ConfigPreflopDiagram.I.DisplayAlternativeRangeInHUD = !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll && !ConfigPreflopDiagram.I.DoNotDisplayDoubleDiagramInHUD;
            ConfigPreflopDiagram.I.DisplayAlternativeRangeInPopups = !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll && !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramInMainPopup;
            ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo = !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll;
            ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo = ConfigPreflopDiagram.I.DisplaySecondDiagramSeparateInStatsPopup;
            ConfigPreflopDiagram.I.Save();
        }
    }
}
