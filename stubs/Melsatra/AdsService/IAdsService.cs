/*
 * Stands in for the maker's framework ads interface: whether an ad is ready for a zone, and playing it.
 */
using System;

namespace Melsatra.AdsService
{
    public interface IAdsService
    {
        bool HasAds(string zoneKey);

        void PlayAd(string zoneKey, Action<bool> played);
    }
}
