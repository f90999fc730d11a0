/*
 * Reads every DB.UserRefund row into a business UserRefund and saves one back. Save updates the
 * row by its key; a row with key 0 or none to update is inserted and its new AutoIncrement key is
 * written back. Delete removes the row.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserRefundDao
    {
        private static UserRefund Map(DB.UserRefund record)
        {
            return new UserRefund()
            {
                UserRefundId = record.UserRefundId,
                RefundType = record.RefundType,
                RefundReferenceId = record.RefundReferenceId
            };
        }

        private static DB.UserRefund ToRecord(UserRefund item)
        {
            return new DB.UserRefund()
            {
                UserRefundId = item.UserRefundId,
                RefundType = item.RefundType,
                RefundReferenceId = item.RefundReferenceId
            };
        }

        public static IEnumerable<UserRefund> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserRefund>().ToList().Select(Map).ToList();
        }

        public static void Save(UserRefund item)
        {
            var record = ToRecord(item);
            if (record.UserRefundId == 0 || IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
                item.UserRefundId = record.UserRefundId;
            }
        }

        public static void Delete(UserRefund item)
        {
            IDataAccessObjectExtensionMethods.Connection.Delete(ToRecord(item));
        }
    }
}
