/*
 * A tutorial bubble text with its speaking NPC, one column per language.
 */

namespace QUARENEX.Business
{
    public class TutorialText
    {
        public int TutorialTextId { get; set; }
        public string TutorialName { get; set; }
        public int NpcId { get; set; }
        public string TextEN { get; set; }
        public string TextZHTW { get; set; }
        public string TextZHCN { get; set; }
        public string TextJP { get; set; }
        public string TextKR { get; set; }
        public string TextFR { get; set; }
        public string TextRU { get; set; }
    }
}
