/*
 * Produces the renamed, adjusted and saved filter copies for one mass clone, and maps the dialog's
 * positions and stack ranges onto display options. CloneFilter caches copies by source filter id,
 * so one helper instance should serve a whole clone run: elements sharing a filter then share one
 * copy, while a second instance would save another copy.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Makes the filter copies of one mass clone: each source filter is copied once, changed as
    /// the dialog asks, renamed and saved as a new filter.
    /// </summary>
    public class MassCloneHelper
    {
        /// <summary>
        /// Source filter id to its saved copy; entries live as long as the helper does.
        /// </summary>
        private readonly Dictionary<int, Filter> clones = new Dictionary<int, Filter>();

        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogResult)
        {
            // A filter already cloned in this run returns the cached copy without renaming or
            // saving again, so a later call with other dialog choices still gets the first copy.
            if (clones.TryGetValue(filter.Id, out Filter clone))
            {
                return clone;
            }

            clone = filter.CloneByProto();
            // The copy drops the source's id and file path before it is saved as a new filter.
            clone.Id = 0;
            clone.FilePath = null;
            clone.Name = GetName(filter.Name ?? "", dialogResult);

            // The custom filter wins when both modes are set; with CustomFilter null, the
            // parameters branch is tried instead.
            if (dialogResult.CloneByCustomFilter && dialogResult.CustomFilter != null)
            {
                // The template's preflop takes the place of the filter's own; later streets stay.
                clone.Streets.RemoveAll(x => x.Street == Streets.Preflop);
                // The template is cloned before its preflop streets are taken, and they are
                // inserted at index 0, ahead of the later streets.
                clone.Streets.InsertRange(0, dialogResult.CustomFilter.CloneByProto().Streets.Where(x => x.Street == Streets.Preflop));
            }
            else if (dialogResult.CloneByParameters)
            {
                SetParameters(clone, dialogResult);
            }

            clones[filter.Id] = clone.SaveEntity();
            return clone;
        }

        /// <summary>
        /// The player's positions and stacks apply to the player's displayed stats, the villain's
        /// positions to the hero's seat.
        /// </summary>
        public void SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogResult)
        {
            displayOptions.Position = dialogResult.PlayerPosition;
            displayOptions.HerosPosition = dialogResult.VillainPosition;

            // Only one effective stack range is set, the among-VPIP one or the plain one; the
            // other keeps its value.
            if (dialogResult.IsEffStackAmongVpiped)
            {
                displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogResult.EffStackOnFirstActionRange.Clone();
                displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogResult.IsEffStacksizeInBB;
            }
            else
            {
                displayOptions.EffStackOnFirstActionRange = dialogResult.EffStackOnFirstActionRange.Clone();
                displayOptions.IsEffStackOnFirstActionInBB = dialogResult.IsEffStacksizeInBB;
            }

            // Initial stack size goes to just one of the BB or M ranges and the other is reset;
            // for a 20 to 40 range in M, BB becomes ZeroToInf and M a copy of 20 to 40.
            bool inBB = dialogResult.IsInitialStacksizeInBB;
            displayOptions.InitialStacksizeInBBRange = inBB ? dialogResult.InitialStacksizeRange.Clone() : Range.ZeroToInf;
            displayOptions.InitialStacksizeInMRange = inBB ? Range.ZeroToInf : dialogResult.InitialStacksizeRange.Clone();
        }

        /// <summary>
        /// Prefix and suffix go around the name; without them the substring is replaced.
        /// </summary>
        private static string GetName(string name, MassCloneDialogResult dialogResult)
        {
            // Either one having a non-space character means both are added, a null one adding
            // nothing; prefix "BTN " on "Steal" gives "BTN Steal".
            if (!string.IsNullOrWhiteSpace(dialogResult.Prefix) || !string.IsNullOrWhiteSpace(dialogResult.Suffix))
            {
                return dialogResult.Prefix + name + dialogResult.Suffix;
            }

            // An empty substring leaves the name as is; a null replacement value removes each
            // occurrence.
            return string.IsNullOrEmpty(dialogResult.SubstringToReplace) ? name : name.Replace(dialogResult.SubstringToReplace, dialogResult.ReplaceStringValue ?? "");
        }

        /// <summary>
        /// The first preflop action of the player and of a villain get the chosen positions; the
        /// player's first action gets the stack ranges that limit anything.
        /// </summary>
        private static void SetParameters(Filter filter, MassCloneDialogResult dialogResult)
        {
            // Actions in order across all preflop streets and their rows; only the first action of
            // each side is changed.
            List<ActionInFilter> actions = filter.Streets.Where(x => x.Street == Streets.Preflop).SelectMany(x => x.ActionRows).SelectMany(x => x.Actions).ToList();
            ActionInFilter playersAction = actions.FirstOrDefault(x => x.IsPlayersAction);
            ActionInFilter villainsAction = actions.FirstOrDefault(x => x.IsVillainsAction);

            if (villainsAction != null)
            {
                villainsAction.Positions = dialogResult.VillainPosition;
            }

            // With no player action, only the villain's position is applied and no stack range is
            // set.
            if (playersAction == null)
            {
                return;
            }

            playersAction.Positions = dialogResult.PlayerPosition;

            bool inBB = dialogResult.IsEffStacksizeInBB;
            if (dialogResult.IsEffStackAmongVpiped)
            {
                SetRange(playersAction, dialogResult.EffStackOnFirstActionRange, inBB ? ActionParameters.EffStacksizeAmongVpipedInBBLeft : ActionParameters.EffStacksizeAmongVpipedInMLeft, inBB ? ActionParameters.EffStacksizeAmongVpipedInBBRight : ActionParameters.EffStacksizeAmongVpipedInMRight);
            }
            else
            {
                SetRange(playersAction, dialogResult.EffStackOnFirstActionRange, inBB ? ActionParameters.EffStacksizeInBBLeft : ActionParameters.EffStacksizeInMLeft, inBB ? ActionParameters.EffStacksizeInBBRight : ActionParameters.EffStacksizeInMRight);
            }

            inBB = dialogResult.IsInitialStacksizeInBB;
            SetRange(playersAction, dialogResult.InitialStacksizeRange, inBB ? ActionParameters.StacksizeInBBLeft : ActionParameters.StacksizeInMLeft, inBB ? ActionParameters.StacksizeInBBRight : ActionParameters.StacksizeInMRight);
        }

        private static void SetRange(ActionInFilter action, Range range, ActionParameters left, ActionParameters right)
        {
            // A null or zero-to-infinity range means no limit, so the action's parameters keep
            // their earlier values.
            if (range != null && !range.IsZeroToInf)
            {
                action.SetPar(left, range.Left);
                action.SetPar(right, range.Right);
            }
        }
    }
}
