/*
 * Forces a garbage collection and logs messages before and after it, the second with
 * GC.CollectionCount values, so manual runs show up in the main log.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
  public class GCHelper
  {
    [MethodImpl(MethodImplOptions.NoInlining)] // for stack inspection
    public static void CollectAndLog()
    {
      LogSessions.Main.LogMessage("GC.ApproachManual");

      GC.Collect();

      LogSessions.Main.LogMessage(string.Format("GC.CompletedManual: gen1 = {0}, gen2 = {1}, gen3 = {2}",
        GC.CollectionCount(1), GC.CollectionCount(2), GC.CollectionCount(3)));
    }
  }
}
