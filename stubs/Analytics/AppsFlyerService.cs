/*
 * Stands in for the AppsFlyer analytics wrapper: it records every purchase it is asked to validate.
 */
using System.Collections.Generic;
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

        public readonly List<TrackIapEventParams> ValidatedIaps = new List<TrackIapEventParams>();

        public void ValidateIap(TrackIapEventParams trackParams)
        {
            ValidatedIaps.Add(trackParams);
        }
    }
}
