/*
 * Outline colours for Shadow effects on button labels: blue for the selected choice, green for the
 * others, grey for disabled ones.
 */
using UnityEngine;

namespace QUARENEX
{
    public static class OutlineColor
    {
        public static readonly Color BlueOutline = new Color(0.1f, 0.35f, 0.7f);
        public static readonly Color GreenOutline = new Color(0.15f, 0.5f, 0.15f);
        public static readonly Color GreyOutline = new Color(0.4f, 0.4f, 0.4f);
    }
}
