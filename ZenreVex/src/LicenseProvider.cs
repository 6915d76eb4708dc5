using System;
using ClientServerCommon;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    /// <summary>
    /// The licence answers the vendor server gave at start-up (Loader sets them) and the stake rule
    /// they grant, the same one TableHudManager.CreateHud applies to the HUD.
    /// </summary>
    public static class LicenseProvider
    {
        public static TrialInfoAnswer TrialInfoAnswer;
        public static LicenseInfoAnswer LicenseInfoAnswer;
        public static Decryptor Decryptor;

        /// <summary>
        /// An active trial passes every hand; an active, unexpired subscription passes hands within
        /// its limits; without either only the free stakes pass (NL/PL big blind up to 0.25, limit
        /// up to 2, buy-in up to 13). Amounts are compared times 100.
        /// </summary>
        public static bool Hits(Hand hand, TrialInfo trial, SubscriptionInfo subscription)
        {
            if (trial != null && trial.IsActive)
                return true;

            bool hasSubscription = subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now;
            double maxBuyIn = hasSubscription ? subscription.MaxBuyinInCents : 1300;
            double maxLimitBb = hasSubscription ? subscription.LimCashMaxBb : 200;
            double maxNoLimitBb = hasSubscription ? subscription.NlCashMaxBb : 25;

            if (hand.IsTourney)
                return !(hand.TournamentInfo.BuyIn * 100 > maxBuyIn);
            return !(hand.BBAmount * 100 > (hand.IsLimit ? maxLimitBb : maxNoLimitBb));
        }
    }
}
