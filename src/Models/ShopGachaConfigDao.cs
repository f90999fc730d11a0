/*
 * Reads every DB.ShopGachaConfig row into a business ShopGachaConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Stateless reader for the ShopGachaConfig table; it has no Save and no filtering by diner
    /// level.
    /// </summary>
    public static class ShopGachaConfigDao
    {
        /// <summary>
        /// Copies two ingredient slots, each as a type, a rarity and a quantity, keeping slot 1 and
        /// slot 2 apart as in the row.
        /// </summary>
        private static ShopGachaConfig Map(DB.ShopGachaConfig record)
        {
            // Values are copied as stored; nothing checks that StartDinerLevel is not above
            // EndDinerLevel or that Weight is positive.
            return new ShopGachaConfig()
            {
                ShopGachaConfigId = record.ShopGachaConfigId,
                ShopGachaId = record.ShopGachaId,
                StartDinerLevel = record.StartDinerLevel,
                EndDinerLevel = record.EndDinerLevel,
                IngredientType1 = record.IngredientType1,
                IngredientRarity1 = record.IngredientRarity1,
                IngredientQuantity1 = record.IngredientQuantity1,
                IngredientType2 = record.IngredientType2,
                IngredientRarity2 = record.IngredientRarity2,
                IngredientQuantity2 = record.IngredientQuantity2,
                Weight = record.Weight
            };
        }

        /// <summary>
        /// Re-reads the whole table on every call; an empty table gives an empty list, not null.
        /// </summary>
        public static IEnumerable<ShopGachaConfig> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.ShopGachaConfig>().ToList().Select(Map).ToList();
        }
    }
}
