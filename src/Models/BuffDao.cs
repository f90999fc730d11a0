/*
 * Loads all buff rows through the shared connection and maps each one to a business Buff; the
 * query runs at once through ToList, while the mapping waits until the result is enumerated.
 */
using QUARENEX.Models.DB;
using Melsatra.Data;
using System.Collections.Generic;
using System.Linq;

namespace QUARENEX.Models
{
    public static class BuffDao
    {
        #region Map
        private static QUARENEX.Business.Buff Map(Buff record)
        {
            return new QUARENEX.Business.Buff()
            {
                BuffId = record.BuffId,
                BuffType = record.BuffType,
                Icon = record.Icon
            };
        }
        #endregion

        #region Select

        public static IEnumerable<QUARENEX.Business.Buff> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<Buff>().ToList().Select(Map);
        }
        #endregion
    }
}
