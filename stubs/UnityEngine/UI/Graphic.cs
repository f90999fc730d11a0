/*
 * Stands in for Unity UI's drawn elements, which draw nothing here: Graphic and MaskableGraphic
 * (colour), Text (its text; cachedTextGenerator gives one line per '\n'-separated line) and Image
 * (sprite, fill amount).
 */
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        [NonSerialized] private TextGenerator _generator;

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return _generator ?? (_generator = new TextGenerator(this)); }
        }
    }

    public class Image : MaskableGraphic
    {
        private Sprite _sprite;
        private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Math.Clamp(value, 0f, 1f); }
        }

        /// Sizes matter for nothing here, so the size is left as it is.
        public void SetNativeSize()
        {
        }
    }
}
