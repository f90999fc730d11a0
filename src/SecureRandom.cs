/*
 * Random numbers from the system's cryptographic generator, with the shapes of Unity's Random:
 * value lies in [0, 1] and Range(min, max) lies in [min, max), giving min when max is not above it.
 */
using System.Security.Cryptography;

namespace QUARENEX
{
    public static class SecureRandom
    {
        private const int Steps = 1 << 24;

        public static float value
        {
            get { return RandomNumberGenerator.GetInt32(Steps + 1) / (float)Steps; }
        }

        public static int Range(int min, int max)
        {
            return max > min ? RandomNumberGenerator.GetInt32(min, max) : min;
        }
    }
}
