/*
 * Number and time formatting for labels. ShortenNumberText keeps amounts under 1000 whole and
 * writes larger ones with one truncated decimal and a K, M or B suffix (12345 gives "12.3K").
 * UnitTimerText writes seconds as units from days down to seconds (3661 gives "1h 1m 1s"),
 * starting at the largest non-zero unit; skipZeroUnits leaves out units that are zero and
 * maxUnitCount keeps only that many leading units. TimerText writes "hh:mm:ss".
 */
using System.Collections.Generic;
using System.Globalization;

namespace QUARENEX
{
    public static class Converters
    {
        private static readonly string[] _numberSuffixes = { "K", "M", "B" };
        private static readonly int[] _unitSeconds = { 86400, 3600, 60, 1 };
        private static readonly string[] _unitSuffixes = { "d", "h", "m", "s" };

        public static string ShortenNumberText(this int number)
        {
            if (number < 1000 && number > -1000)
            {
                return number.ToString();
            }

            // Tenths of the unit, by integer division, so 1999 reads "1.9K" and never more than is
            // held.
            long divisor = 1000;
            var suffix = 0;
            while ((number >= divisor * 1000 || number <= -divisor * 1000) && suffix < _numberSuffixes.Length - 1)
            {
                divisor *= 1000;
                suffix++;
            }
            return (number / (divisor / 10) / 10.0).ToString("0.#", CultureInfo.InvariantCulture) + _numberSuffixes[suffix];
        }

        public static string UnitTimerText(this int seconds, bool skipZeroUnits = false, int maxUnitCount = 4)
        {
            var parts = new List<string>();
            var remain = seconds < 0 ? 0 : seconds;
            for (var i = 0; i < _unitSeconds.Length && parts.Count < maxUnitCount; i++)
            {
                var amount = remain / _unitSeconds[i];
                remain %= _unitSeconds[i];
                var leading = parts.Count == 0 && amount == 0 && i < _unitSeconds.Length - 1;
                if (leading || (skipZeroUnits && amount == 0 && parts.Count > 0))
                {
                    continue;
                }
                parts.Add(amount + _unitSuffixes[i]);
            }
            return string.Join(" ", parts);
        }

        public static string TimerText(int seconds)
        {
            var remain = seconds < 0 ? 0 : seconds;
            return string.Format("{0:00}:{1:00}:{2:00}", remain / 3600, remain / 60 % 60, remain % 60);
        }
    }
}
