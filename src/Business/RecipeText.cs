/*
 * A recipe text (such as its name) keyed by recipe and text type; the language columns are in
 * LocalizedText.
 */

namespace QUARENEX.Business
{
    public class RecipeText : LocalizedText
    {
        public int RecipeTextId { get; set; }
        public int RecipeId { get; set; }
        public string RecipeTextType { get; set; }
    }
}
