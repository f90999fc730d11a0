/*
 * A tutorial bubble text with its speaking NPC; the language columns are in LocalizedText.
 */

namespace QUARENEX.Business
{
    public class TutorialText : LocalizedText
    {
        public int TutorialTextId { get; set; }
        public string TutorialName { get; set; }
        public int NpcId { get; set; }
    }
}
