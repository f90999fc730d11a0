/*
 * A UI text keyed by name, one column per language.
 */

namespace QUARENEX.Business
{
    public class UIText
    {
        public int UITextId { get; set; }
        public string UITextName { get; set; }
        public string TextEN { get; set; }
        public string TextZHTW { get; set; }
        public string TextZHCN { get; set; }
        public string TextJP { get; set; }
        public string TextKR { get; set; }
        public string TextFR { get; set; }
        public string TextRU { get; set; }
    }
}
