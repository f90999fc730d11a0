/*
 * One item of a shop gacha board or result: either an ingredient with its quantity or a currency
 * bonus with its amount.
 */
namespace QUARENEX.Business
{
    public class GachaItemInfo
    {
        public Ingredient Ingredient { get; set; }
        public int IngredientQuantity { get; set; }
        public string CurrencyType { get; set; }
        public int CurrencyAmount { get; set; }
    }
}
