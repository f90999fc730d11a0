/*
 * Reads every DB.ShopSlot row into a business ShopSlot.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class ShopSlotDao
    {
        private static ShopSlot Map(DB.ShopSlot record)
        {
            return new ShopSlot()
            {
                ShopSlotId = record.ShopSlotId,
                Slot = record.Slot,
                UnlockDinerLevel = record.UnlockDinerLevel
            };
        }

        public static IEnumerable<ShopSlot> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.ShopSlot>().ToList().Select(Map).ToList();
        }
    }
}
