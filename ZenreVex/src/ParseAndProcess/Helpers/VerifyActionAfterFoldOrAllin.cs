/*
 * Rejects a hand in which a player acts again after folding or going all-in.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyActionAfterFoldOrAllin : IVerifyHand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify(Hand hand)
        {
            // Holds the nicknames of players who are already out of the action. It uses HashSet's
            // default case-sensitive string comparison.
            HashSet<string> hashSet = new HashSet<string>();
            using (IEnumerator<ActionInHand> enumerator = hand.GetAllActions().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ActionInHand current = enumerator.Current;
                    // The check runs before the current action is recorded, so the fold or all-in
                    // itself passes. If a player folds and later checks, the check throws.
                    if (hashSet.Contains(current.Nickname))
                    {
                        throw new InvalidHandDataException(string.Format("Player \"{0}\" did {1} after fold", current.Nickname, current.Type), hand);
                    }

                    // An all-in counts the same as a fold, so any later action by that nickname
                    // also throws.
                    if (current.Type == ActionTypes.Fold || current.IsAllin)
                    {
                        hashSet.Add(current.Nickname);
                    }
                }
            }
        }
    }
}
