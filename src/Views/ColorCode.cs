/*
 * String keys for the background colours that AnimatedBackgroundView accepts.
 */
using UnityEngine;

namespace QUARENEX.Views
{
    public class ColorCode
    {
        public const string White = "White";
        public const string Blue = "Blue";
        public const string Purple = "Purple";
        public const string Yellow = "Yellow";
    }
}
