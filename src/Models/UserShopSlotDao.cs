/*
 * Reads every DB.UserShopSlot row into a business UserShopSlot and saves one back. Save updates
 * the row by its key; a row with key 0 or none to update is inserted and its new AutoIncrement key
 * is written back.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserShopSlotDao
    {
        private static UserShopSlot Map(DB.UserShopSlot record)
        {
            return new UserShopSlot()
            {
                UserShopSlotId = record.UserShopSlotId,
                Slot = record.Slot,
                IsUnlocked = record.IsUnlocked,
                ShopBuyConfigId = record.ShopBuyConfigId,
                Purchased = record.Purchased,
                PriceModifier = record.PriceModifier
            };
        }

        private static DB.UserShopSlot ToRecord(UserShopSlot item)
        {
            return new DB.UserShopSlot()
            {
                UserShopSlotId = item.UserShopSlotId,
                Slot = item.Slot,
                IsUnlocked = item.IsUnlocked,
                ShopBuyConfigId = item.ShopBuyConfigId,
                Purchased = item.Purchased,
                PriceModifier = item.PriceModifier
            };
        }

        public static IEnumerable<UserShopSlot> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserShopSlot>().ToList().Select(Map).ToList();
        }

        public static void Save(UserShopSlot item)
        {
            var record = ToRecord(item);
            if (record.UserShopSlotId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserShopSlotId = record.UserShopSlotId;
            }
        }
    }
}
