/*
 * The player's stock of one ingredient and whether its pattern is discovered, with its config row.
 */

namespace QUARENEX.Business
{
    public class UserIngredient : BaseBusinessObject
    {
        public int IngredientId { get; set; }
        private int _quantity;
        public int Quantity { get { return _quantity; } set { SetProperty(ref _quantity, value); } }
        public bool IsNew { get; set; }
        public bool PatternDiscovered { get; set; }
        public Ingredient Ingredient { get; set; }
    }
}
