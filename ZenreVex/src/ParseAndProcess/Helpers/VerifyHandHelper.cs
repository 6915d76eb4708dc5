/*
 * Runs the hand checks in a fixed order, either throwing on the first failure or, through
 * VerifyOrCatch, turning any exception into false.
 */
using System;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandHelper
    {
        public static bool VerifyOrCatch(Hand hand)
        {
            try
            {
                VerifyFinalState(hand);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void VerifyFinalState(Hand hand)
        {
            new VerifyActionAfterFoldOrAllin().Verify(hand);

            new VerifyHandActionOnStreet().Verify(hand);

            new VerifyHandActionOrder().Verify(hand);
        }
    }
}
