/*
 * Maps the shop_gacha_config table. Each row belongs to a shop gacha id and a diner-level span,
 * lists two ingredient entries, each as a type, rarity and quantity, and carries a float weight.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table ("shop_gacha_config")]
    public class ShopGachaConfig: IDataAccessObject
    {
        #region Properties
        [Column("shop_gacha_config_id"), AutoIncrement, PrimaryKey]
        public int ShopGachaConfigId { get; set; }

        [Column("shop_gacha_id"), Indexed]
        public int ShopGachaId { get; set; }

        /// <summary>
        /// Start and end levels each have their own index. The class enforces no order between
        /// them, so a row whose start is above its end is stored as given.
        /// </summary>
        [Column("start_diner_level"), Indexed]
        public int StartDinerLevel { get; set; }
        
        [Column("end_diner_level"), Indexed]
        public int EndDinerLevel { get; set; }

        [Column("ingredient_type_1")]
        public string IngredientType1 { get; set; }
        
        [Column("ingredient_rarity_1")]
        public int IngredientRarity1 { get; set; }

        [Column("ingredient_quantity_1")]
        public int IngredientQuantity1 { get; set; }

        [Column("ingredient_type_2")]
        public string IngredientType2 { get; set; }

        [Column("ingredient_rarity_2")]
        public int IngredientRarity2 { get; set; }

        [Column("ingredient_quantity_2")]
        public int IngredientQuantity2 { get; set; }

        [Column("weight")]
        public float Weight { get; set; }
    }
    #endregion
}
