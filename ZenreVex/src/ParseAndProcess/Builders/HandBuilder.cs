/*
 * Declares an empty hand-building class in the builders namespace with no members.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using Common;
using System.IO.MemoryMappedFiles;

namespace ZenreVex.ParseAndProcess.Builders
{
    public class HandBuilder
    {
    }
}
