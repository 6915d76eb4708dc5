using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The mass-clone dialog's choices: new positions and stacks (by parameters) or a preflop
    /// template filter (by custom filter), and how the cloned filters are named.
    /// </summary>
    public class MassCloneDialogResult
    {
        public bool CloneByParameters;
        public Positions PlayerPosition = PositionExtensions.AllPositions;
        public Positions VillainPosition = PositionExtensions.AllPositions;
        public Range EffStackOnFirstActionRange = Range.ZeroToInf;
        public bool IsEffStacksizeInBB = true;
        public bool IsEffStackAmongVpiped;
        public Range InitialStacksizeRange = Range.ZeroToInf;
        public bool IsInitialStacksizeInBB = true;
        public bool ApplyDisplayConditions;
        public bool CloneByCustomFilter;
        public Filter CustomFilter;
        public string Prefix;
        public string Suffix;
        public string SubstringToReplace;
        public string ReplaceStringValue;
    }
}
