using System;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// Which licensed features are open: all of them under an active trial or an active,
    /// unexpired subscription from the vendor server's answers; none without.
    /// </summary>
    public class ProductPermissions
    {
        public bool CanAccess(ProductFeature feature)
        {
            TrialInfo trial = LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor);
            if (trial != null && trial.IsActive)
            {
                return true;
            }

            SubscriptionInfo subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
            return subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now;
        }
    }
}
