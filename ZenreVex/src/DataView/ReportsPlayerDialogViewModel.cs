/*
 * Builds the players-report dialog's editable state from an earlier dialog result by copying each
 * stored filter field onto the view model. Each stored group id becomes a group entry. The BBB
 * VPIP and PFR range filters first get fixed bounds and default positions, then the stored result
 * overwrites their positions.
 */
using Common;
using ZenreVex.DataView;
using System;
using System.Collections.Generic;

namespace ZenreVex.DataView
{
  public partial class ReportsPlayerDialogViewModel : ObservableObject
  {
    public event Action<ReportsPlayersDialogResult> OnSelectedPlayersChanged;

    public ReportsPlayerDialogViewModel(ReportsPlayersDialogResult initialDialogResult)
    {
      // The bounds of 100 are kept, but the 40 and 100 default left and right values are replaced
      // later in the constructor by the stored result's values.
      this.BbbAsVpipFilter.InfValue = 100.0;
      this.BbbAsVpipFilter.MaxValue = 100.0;
      this.BbbAsVpipFilter.LeftValue = 40.0;
      this.BbbAsVpipFilter.RightValue = 100.0;
      this.BbbAsPfrFilter.InfValue = 100.0;
      this.BbbAsPfrFilter.MaxValue = 100.0;
      this.BbbAsPfrFilter.LeftValue = 40.0;
      this.BbbAsPfrFilter.RightValue = 100.0;
      this.Name = initialDialogResult.Name;
      this.NoteExists = initialDialogResult.NoteExists;
      this.GameType = initialDialogResult.GameType;
      this.StackRange = initialDialogResult.StackRange;
      this.DepositsTotal = initialDialogResult.DepositsTotal;
      this.DateStart = initialDialogResult.DateStart;
      this.DateEnd = initialDialogResult.DateEnd;
      this.Note = initialDialogResult.Note;
      this.PokerRoom = initialDialogResult.PokerRoom;
      this.DisplayNameAttribs = initialDialogResult.DisplayNameAttribs;
      // Every stored id is added as a checked group, so previously chosen groups reopen as
      // selected.
      foreach (string labelId in (IEnumerable<string>) initialDialogResult.GroupIds)
        this.Groups.Add(new ZenreVex.DataView.PlayerGroup()
        {
          IsChecked = true,
          GroupId = labelId
        });
      this.Hud = initialDialogResult.Hud;
      this.DominationCount = initialDialogResult.DominationCount;
      // An empty stored ratio is shown as "0" rather than left blank.
      this.BbbRatio = initialDialogResult.BbbRatio.Equals(string.Empty) ? "0" : initialDialogResult.BbbRatio;
      this.BbbAsVpipFilter.LeftValue = initialDialogResult.BbbAsVpipFilterLeft;
      this.BbbAsVpipFilter.RightValue = initialDialogResult.BbbAsVpipFilterRight;
      this.BbbAsPfrFilter.LeftValue = initialDialogResult.BbbAsPfrFilterLeft;
      this.BbbAsPfrFilter.RightValue = initialDialogResult.BbbAsPfrFilterRight;
      this.RemoveAnonymous = initialDialogResult.RemoveAnonymous;
      this.MinHands = initialDialogResult.MinHands;
    }
  }
}
