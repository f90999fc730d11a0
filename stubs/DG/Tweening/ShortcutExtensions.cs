/*
 * Stands in for DOTween's shortcut extensions (core and UI module): each starts a Tweener on one
 * property of a transform, rect transform, graphic, canvas group or text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a Tweener that reads and writes one property through delegates and
    /// passes the object, so that the tween is killed once the object is destroyed.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => Floats(target.localScale), v => target.localScale = new Vector3(v[0], v[1], v[2]), Floats(endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localScale.x }, v => target.localScale = new Vector3(v[0], target.localScale.y, target.localScale.z), new[] { endValue }, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => Floats(target.position), v => target.position = new Vector3(v[0], v[1], v[2]), Floats(endValue), duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.position.y }, v => target.position = new Vector3(target.position.x, v[0], target.position.z), new[] { endValue }, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => Floats(target.anchoredPosition), v => target.anchoredPosition = new Vector2(v[0], v[1]), Floats(endValue), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.anchoredPosition.x }, v => target.anchoredPosition = new Vector2(v[0], target.anchoredPosition.y), new[] { endValue }, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.anchoredPosition.y }, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v[0]), new[] { endValue }, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => Floats(target.sizeDelta), v => target.sizeDelta = new Vector2(v[0], v[1]), Floats(endValue), duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, () => Floats(target.color), v => target.color = new Color(v[0], v[1], v[2], v[3]), Floats(endValue), duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.color.a }, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v[0]), new[] { endValue }, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.fillAmount }, v => target.fillAmount = v[0], new[] { endValue }, duration);
        }

        /// Types endValue out from its first character.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // This stub ignores richTextEnabled and cuts the string by length, so tags can show
            // half-typed. In DOTween, richTextEnabled set to true makes rich text tags be
            // interpreted correctly while the text animates.
            return new Tweener(target, () => new[] { 0f }, v => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * v[0])), new[] { 1f }, duration);
        }

        private static float[] Floats(Vector3 value)
        {
            return new[] { value.x, value.y, value.z };
        }

        private static float[] Floats(Vector2 value)
        {
            return new[] { value.x, value.y };
        }

        private static float[] Floats(Color value)
        {
            return new[] { value.r, value.g, value.b, value.a };
        }
    }
}
