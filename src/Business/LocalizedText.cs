/*
 * Base of the text rows (UIText, OtherText, RecipeText, TutorialText): one text column per language,
 * picked by the language code the game keeps ("EN", "zhTW", "zhCN", "FR", "JP", "KR", "RU").
 */

namespace QUARENEX.Business
{
    public abstract class LocalizedText
    {
        public string TextEN { get; set; }
        public string TextZHTW { get; set; }
        public string TextZHCN { get; set; }
        public string TextJP { get; set; }
        public string TextKR { get; set; }
        public string TextFR { get; set; }
        public string TextRU { get; set; }

        public string GetText(string language)
        {
            switch (language)
            {
                case "zhTW": return TextZHTW;
                case "zhCN": return TextZHCN;
                case "FR": return TextFR;
                case "JP": return TextJP;
                case "KR": return TextKR;
                case "RU": return TextRU;
                default: return TextEN;
            }
        }
    }
}
