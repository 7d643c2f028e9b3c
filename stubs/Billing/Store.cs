// Stand-in for the app store's billing service. No purchase can be made here: the store owns
// nothing and answers unpaid, unless a test's own call says a product was bought.
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        static readonly HashSet<string> bought = new HashSet<string>();

        public static bool IsPurchased(string productId) { return bought.Contains(productId); }

        /// <summary>For tests only: marks a product as bought, or not.</summary>
        public static void SetPurchasedForTest(string productId, bool purchased)
        {
            if (purchased) bought.Add(productId);
            else bought.Remove(productId);
        }
    }
}
