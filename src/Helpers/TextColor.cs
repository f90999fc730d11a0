/*
 * Text colours shared by the views: one per recipe rarity (1 Common, 2 Rare, 3 Epic), one per
 * currency for amounts the player holds, and a second set for prices on buy buttons.
 */
using UnityEngine;

namespace QUARENEX.Helpers
{
    public static class TextColor
    {
        public static readonly Color Common = new Color(0.45f, 0.45f, 0.45f);
        public static readonly Color Rare = new Color(0.16f, 0.47f, 0.85f);
        public static readonly Color Epic = new Color(0.6f, 0.25f, 0.8f);

        public static readonly Color Coin = new Color(0.85f, 0.6f, 0.05f);
        public static readonly Color Gem = new Color(0.9f, 0.2f, 0.5f);
        public static readonly Color Cash = new Color(0.2f, 0.65f, 0.2f);
        public static readonly Color MagicPowder = new Color(0.55f, 0.3f, 0.85f);

        public static readonly Color CoinBuy = new Color(1f, 0.9f, 0.4f);
        public static readonly Color GemBuy = new Color(1f, 0.75f, 0.85f);
        public static readonly Color CashBuy = new Color(0.75f, 1f, 0.7f);
    }
}
