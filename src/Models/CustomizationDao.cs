/*
 * Loads all customization rows and maps them to business Customization objects, carrying over
 * unlock, bonus and placement settings along with the pet wait time.
 */
using QUARENEX.Models.DB;
using Melsatra.Data;
using System.Collections.Generic;
using System.Linq;

namespace QUARENEX.Models
{
    public static class CustomizationDao
    {
        #region Map
        /// <summary>
        /// A column added to DB.Customization stays unseen by the game until it is also assigned in
        /// this initializer, as UpdateAchievement and PetWaitTime are here.
        /// </summary>
        private static QUARENEX.Business.Customization Map(Customization record)
        {
            return new QUARENEX.Business.Customization()
            {
                CustomizationId = record.CustomizationId,
                Order = record.Order,
                CustomizationType = record.CustomizationType,
                Theme = record.Theme,
                Icon = record.Icon,
                Default = record.Default,
                UnlockDinerLevel = record.UnlockDinerLevel,
                UnlockType = record.UnlockType,
                UnlockCurrencyAmount = record.UnlockCurrencyAmount,
                Location = record.Location,
                BonusType = record.BonusType,
                BonusReferenceId = record.BonusReferenceId,
                BonusAmount = record.BonusAmount,
                UpdateAchievement = record.UpdateAchievement,
                PetWaitTime = record.PetWaitTime
            };
        }
        #endregion

        #region Select
        public static IEnumerable<QUARENEX.Business.Customization> GetAll()
        {
            // ToList reads the whole table before mapping, so the connection is used only during
            // this call and not while the result is enumerated.
            return IDataAccessObjectExtensionMethods.Connection.Table<Customization>().ToList().Select(Map);
        }
        #endregion
    }
}
