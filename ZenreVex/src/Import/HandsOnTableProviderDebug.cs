/*
 * Returns the same hands for every table handle, read from one fixed hand history file, and
 * reports every table as having hands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Environment = System.Environment;

namespace ZenreVex.Import
{
    public class HandsOnTableProviderDebug : IHandsOnTableProvider
    {
        // ReSharper disable once RedundantNameQualifier
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ZenreVex.ParseAndProcess.Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            // The path is built from the process's current directory, so the result depends on
            // where the program was started.
            return HandsFromFilesProvider.GetHandsFromFile(Environment.CurrentDirectory + "\\TestData\\TestHandHistory\\PokerStars\\AutoImport\\PS_NL100_EUR_SH_2013_8_3_2x7qlw_17.txt").ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasHandsOnTable(IntPtr tableHwnd)
        {
            return true;
        }
    }
}
