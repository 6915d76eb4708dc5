/*
 * Gates hand features by stake, trial and subscription state. Each check compares expiry dates
 * against local DateTime.Now, so an expired trial or license counts as absent. Tournament hands
 * bypass the HUD and hand-history checks entirely. An active unexpired trial usually unlocks a
 * feature before the license is consulted, though for history saving the trial must also allow
 * manual mining.
 */
using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;
using CalsaLia;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    public class PokerMasterLicenseProvider
    {
        public static PokerMasterLicenseAnswer PokerMasterLicenseAnswer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHudAllowed(ZenreVex.Live.HandInfo hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            if (hand is null) throw new ArgumentNullException(nameof(hand));

            if (hand.IsTourney)
                return true;

            if (trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
                return true;

            // The stake compared against the license is the straddle when one is posted, otherwise
            // the big blind. For example, BB 2 with straddle 4 and NlCashMaxBb 2 gives 4 > 2, so
            // the HUD is denied.
            var amount = hand.HasStraddle ? hand.Straddle : hand.BBAmount;
            if (license is null || license.DateEnds <= DateTime.Now)
                return false;
            // A limit of int.MaxValue means no stake cap, so any stake passes.
            if (license.NlCashMaxBb == int.MaxValue)
                return true;
            return amount <= license.NlCashMaxBb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHhSavingAllowed(ZenreVex.Live.HandInfo hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            if (hand is null) throw new ArgumentNullException(nameof(hand));

            if (hand.IsTourney)
                return true;

            if (trial != null && trial.IsActive && (trial.IsManualMiningAllowed && (trial.DateEnds > DateTime.Now)))
                return true;

            if (license != null && license.DateEnds > DateTime.Now)
            {
                // With a valid license, hands that include the hero can always be saved. Other
                // hands need manual mining enabled.
                if (hand.HasHero)
                {
                    return true;
                }

                return license.IsManualMiningEnabled;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMiningImportAllowed(PokerMasterSubscriptionInfo license, PokerMasterSubscriptionInfo trial)
        {     
            // A license qualifies only when manual mining is on and it has not expired.
            if (license != null
                && license.IsManualMiningEnabled
                && (license.DateEnds > DateTime.Now))
            {
                return true;
            }            

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDynamicsEnabled(PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            // Dynamics are unlocked either by a license with the dynamics flag or by any active
            // unexpired trial.
            if (license != null
                && license.IsDynamicsEnabled
                && (license.DateEnds > System.DateTime.Now))
            {
                return true;
            }

            if (trial != null && trial.IsActive && trial.DateEnds > DateTime.Now)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if license hits hand
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsLicense(Hand hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
        {
            // The trial check comes first and needs no hand data. Without a usable trial, the
            // license must also be flagged active, unlike in the other checks.
            if (trial != null && trial.IsActive && (trial.DateEnds > DateTime.Now))
                return true;

            if (license != null && license.IsActive && (license.DateEnds > DateTime.Now))
            {
                if (hand.HasHero)
                {
                    return true;
                }
                else
                {
                    // Without the hero, the license covers the hand only when manual mining is
                    // enabled.
                    return license.IsManualMiningEnabled;                    
                }
            }
            return false;
        }
    }
}
