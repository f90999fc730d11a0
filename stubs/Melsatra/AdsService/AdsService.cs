/*
 * Stands in for the maker's ads service: an ad is ready while HasAd is true, and "plays" at once,
 * calling back with true.
 */
using System;

namespace Melsatra.AdsService
{
    public class AdsService : IAdsService
    {
        public bool HasAd = true;

        public bool HasAds(string zoneKey)
        {
            return HasAd;
        }

        public void PlayAd(string zoneKey, Action<bool> played)
        {
            played(true);
        }
    }
}
