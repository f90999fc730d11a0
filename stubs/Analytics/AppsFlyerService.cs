/*
 * Stands in for the AppsFlyer analytics wrapper: nothing leaves the machine, so validating a
 * purchase does nothing.
 */
using UnityEngine.Purchasing;

namespace Analytics
{
    public class AppsFlyerService
    {
        public class TrackIapEventParams
        {
            public Product Product { get; set; }

            public string Currency { get; set; }

            public string Quantity { get; set; }

            public string Revenue { get; set; }

            public string Sku { get; set; }
        }

        public void ValidateIap(TrackIapEventParams trackParams)
        {
        }
    }
}
