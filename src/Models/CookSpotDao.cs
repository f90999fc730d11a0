/*
 * Reads the whole cook_spot table and converts each record to a business CookSpot with its spot
 * number and unlock condition; an empty table yields an empty sequence, in the order SQLite
 * returns the rows.
 */
using QUARENEX.Models.DB;
using Melsatra.Data;
using System.Collections.Generic;
using System.Linq;

namespace QUARENEX.Models
{
    public static class CookSpotDao
    {
        #region Map
        private static QUARENEX.Business.CookSpot Map(CookSpot record)
        {
            return new QUARENEX.Business.CookSpot()
            {
                Spot = record.Spot,
                UnlockDinerLevel = record.UnlockDinerLevel,
                UnlockType = record.UnlockType,
                UnlockRequireAmount = record.UnlockRequireAmount
            };
        }
        #endregion

        #region Select

        public static IEnumerable<QUARENEX.Business.CookSpot> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<CookSpot>().ToList().Select(Map);
        }
        #endregion
    }
}
