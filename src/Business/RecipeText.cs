/*
 * A recipe text (such as its name) keyed by recipe and text type, one column per language.
 */

namespace QUARENEX.Business
{
    public class RecipeText
    {
        public int RecipeTextId { get; set; }
        public int RecipeId { get; set; }
        public string RecipeTextType { get; set; }
        public string TextEN { get; set; }
        public string TextZHTW { get; set; }
        public string TextZHCN { get; set; }
        public string TextJP { get; set; }
        public string TextKR { get; set; }
        public string TextFR { get; set; }
        public string TextRU { get; set; }
    }
}
