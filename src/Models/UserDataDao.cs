/*
 * Reads every DB.UserData row into a business UserData and saves one back. Save updates the row by
 * its key; a row with key 0 or none to update is inserted and its new AutoIncrement key is written
 * back.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    /// <summary>
    /// Map and ToRecord copy the same fields between the stored row and the business UserData.
    /// GetAll therefore returns detached objects: changing one alters nothing stored until it is
    /// passed to Save. Save writes through a fresh record and copies only the key back onto the
    /// caller's object.
    /// </summary>
    public static class UserDataDao
    {
        /// <summary>
        /// Keep this field list in step with ToRecord: a field copied here but not there loads
        /// correctly but is written back as its default value on every Save.
        /// </summary>
        private static UserData Map(DB.UserData record)
        {
            return new UserData()
            {
                UserId = record.UserId,
                Name = record.Name,
                Gender = record.Gender,
                UserCoin = record.UserCoin,
                UserGem = record.UserGem,
                UserCash = record.UserCash,
                UserMagicPowder = record.UserMagicPowder,
                ShopBuyRefreshRemainTime = record.ShopBuyRefreshRemainTime,
                DinerLevel = record.DinerLevel,
                InventoryLevel = record.InventoryLevel,
                NextShinyRemainCount = record.NextShinyRemainCount,
                NpcAppearRemainTime = record.NpcAppearRemainTime,
                CurrentNpcId = record.CurrentNpcId,
                CurrentTriggerEventId = record.CurrentTriggerEventId,
                ChefChallengeBubbleShown = record.ChefChallengeBubbleShown,
                VideoEventRecoverTime = record.VideoEventRecoverTime,
                VideoRetryRecoverTime = record.VideoRetryRecoverTime,
                Inited = record.Inited,
                LaunchTime = record.LaunchTime,
                LaunchVersion = record.LaunchVersion,
                GameTime = record.GameTime,
                SignOutTime = record.SignOutTime,
                ShowDinerLevelUp = record.ShowDinerLevelUp,
                ShowShopRefreshed = record.ShowShopRefreshed
            };
        }

        private static DB.UserData ToRecord(UserData item)
        {
            // A new record is built on each call, so the connection never receives the caller's
            // UserData.
            return new DB.UserData()
            {
                UserId = item.UserId,
                Name = item.Name,
                Gender = item.Gender,
                UserCoin = item.UserCoin,
                UserGem = item.UserGem,
                UserCash = item.UserCash,
                UserMagicPowder = item.UserMagicPowder,
                ShopBuyRefreshRemainTime = item.ShopBuyRefreshRemainTime,
                DinerLevel = item.DinerLevel,
                InventoryLevel = item.InventoryLevel,
                NextShinyRemainCount = item.NextShinyRemainCount,
                NpcAppearRemainTime = item.NpcAppearRemainTime,
                CurrentNpcId = item.CurrentNpcId,
                CurrentTriggerEventId = item.CurrentTriggerEventId,
                ChefChallengeBubbleShown = item.ChefChallengeBubbleShown,
                VideoEventRecoverTime = item.VideoEventRecoverTime,
                VideoRetryRecoverTime = item.VideoRetryRecoverTime,
                Inited = item.Inited,
                LaunchTime = item.LaunchTime,
                LaunchVersion = item.LaunchVersion,
                GameTime = item.GameTime,
                SignOutTime = item.SignOutTime,
                ShowDinerLevelUp = item.ShowDinerLevelUp,
                ShowShopRefreshed = item.ShowShopRefreshed
            };
        }

        /// <summary>
        /// Rows are materialised before mapping. An empty table gives an empty list, not null.
        /// </summary>
        public static IEnumerable<UserData> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserData>().ToList().Select(Map).ToList();
        }

        public static void Save(UserData item)
        {
            var record = ToRecord(item);
            // A key of 0 skips Update and goes straight to Insert. Any other key tries Update
            // first, which returns the count of changed rows, so 0 means no row had that key.
            if (record.UserId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                // After Insert the record holds the key the database assigned. Copying it back
                // makes a second Save of the same object take the update path instead of inserting
                // another row.
                item.UserId = record.UserId;
            }
        }
    }
}
