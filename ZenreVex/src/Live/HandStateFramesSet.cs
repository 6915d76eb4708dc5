/*
 * Tracks the stream of received hand frames. Each HandFrame passed to HandleReceivedFrame is
 * wrapped in a new HandStateFrame and appended to Frames, where it becomes CurrentFrame while the
 * old current frame moves to PreviousFrame. A HandStateFrame pairs its input frame with the
 * actions extracted from it. LiveActionType describes one action and records whether it is known,
 * guessed, or undecided between bet and raise.
 */
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class HandStateFramesSet
    {
        public List<HandStateFrame> Frames;
        public HandStateFrame PreviousFrame { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public HandStateFrame CurrentFrame { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStateFrame HandleReceivedFrame(HandFrame handFrame)
        {
            if (handFrame == null)
            {
                throw new ArgumentNullException(nameof(handFrame));
            }

            // Shift before replacing, so PreviousFrame holds the frame from the prior call; on the
            // first call it becomes null.
            PreviousFrame = CurrentFrame;

            CurrentFrame = new HandStateFrame()
            {
                HandFrame = handFrame,
            };

            // Frames must already be assigned by the caller, since this class never creates the
            // list.
            Frames.Add(CurrentFrame);

            return CurrentFrame;
        }
    }

    public class HandStateFrame
    {
        // IN DATA:
        public HandFrame HandFrame;

        // OUT DATA:
        public List<ILiveAction> ExtractedActions;
        public PossibleHandActionsSet ExtractedPossibleActions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExtractedAction(ILiveAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // ExtractedActions likewise has to be created elsewhere before actions are added.
            ExtractedActions.Add(action);
        }
    }

    public struct LiveActionType
    {
        public ActionTypes? ActionType;
        public bool IsKnown;
        public bool IsUndefinedAmongBetRaise;
        public bool IsGuessedFromPreviousKnownState;

        public bool IsNull { [MethodImpl(MethodImplOptions.NoInlining)] get => ActionType == null; }
        public bool IsFold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                switch (ActionType)
                {
                    case ActionTypes.Fold:
                        return true;
                }

                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveActionType(ActionTypes? actionType, bool isGuessedFromPreviousKnownState = false)
        {
            // Any constructed value counts as known, even with a null action type; only
            // default(LiveActionType) has IsKnown false and prints Unknown.
            IsKnown = true;
            ActionType = actionType;
            IsUndefinedAmongBetRaise = false;
            IsGuessedFromPreviousKnownState = isGuessedFromPreviousKnownState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The bet/raise flag is checked first, so it overrides IsKnown and the action type.
            if (IsUndefinedAmongBetRaise)
            {
                return "Raise?";
            }

            if (IsKnown)
            {
                // A known but null action type prints as Null.
                return ActionType?.ToString() ?? "Null";
            }
            else
            {
                return "Unknown";
            }
        }
    }
}
