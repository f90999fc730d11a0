/*
 * A UI text keyed by name; the language columns are in LocalizedText.
 */

namespace QUARENEX.Business
{
    public class UIText : LocalizedText
    {
        public int UITextId { get; set; }
        public string UITextName { get; set; }
    }
}
