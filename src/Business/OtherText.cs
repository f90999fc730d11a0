/*
 * A text keyed by type and reference id; the language columns are in LocalizedText.
 */

namespace QUARENEX.Business
{
    public class OtherText : LocalizedText
    {
        public int OtherTextId { get; set; }
        public string OtherTextType { get; set; }
        public int ReferenceId { get; set; }
    }
}
