/*
 * Stands in for UnityEngine.TextGenerator and UILineInfo: a Text's lines. Nothing wraps here, so a
 * line is each part of the text between '\n' characters.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public struct UILineInfo
    {
        public int startCharIdx;
    }

    public class TextGenerator
    {
        private readonly Text _owner;

        internal TextGenerator(Text owner)
        {
            _owner = owner;
        }

        public IList<UILineInfo> lines
        {
            get
            {
                var result = new List<UILineInfo> { new UILineInfo { startCharIdx = 0 } };
                var text = _owner.text;
                for (int i = text.IndexOf('\n'); i >= 0; i = text.IndexOf('\n', i + 1))
                {
                    result.Add(new UILineInfo { startCharIdx = i + 1 });
                }
                return result;
            }
        }
    }
}
