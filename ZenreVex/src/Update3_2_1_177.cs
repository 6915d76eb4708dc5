/*
 * On the first run after this update, filter actions whose positions cover every seat from UTG
 * through BB gain Straddle. This applies only to filters not yet flagged whose files were last
 * written before a fixed cutoff.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;


namespace ZenreVex
{
    public class Update3_2_1_177 : IUpdateStartupHandler
    {
        public string Version      => "3.2.1.177";


        public void OnUpdatedFirstRun()
        {
            UpdateFilters();
        }


        public static void UpdateFilters()
        {
            // Flagged filters are skipped. A filter gets its flag only after it has been saved.
            Workflow.Get<Repository<Filter>>().ListObjects.Where(x => !x.IsUpdatedIn3_2_1_177).ForEach(x => {
                var path = x.GetFilePath();
                // A filter with no path, a missing file or a newer write time stays unflagged.
                if (path != null && File.Exists(path) && File.GetLastWriteTime(path) < new DateTime(2018, 1, 10))
                {
                    // Only an exact match of the ten-seat set qualifies. A set missing any seat is
                    // left as it is.
                    x.GetAllActions().Where(y => y.Positions == (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)).ForEach(y => {
                        y.Positions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
                    });
                    x.SaveEntity();
                    x.IsUpdatedIn3_2_1_177 = true;
                }
            });
        }
    }
}
