/*
 * Reads every DB.UserPlayerSkill row into a business UserPlayerSkill and saves one back. Save
 * updates the row by its key and inserts it when no row was updated.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UserPlayerSkillDao
    {
        private static UserPlayerSkill Map(DB.UserPlayerSkill record)
        {
            return new UserPlayerSkill()
            {
                PlayerSkillId = record.PlayerSkillId,
                Level = record.Level,
                IsNew = record.IsNew
            };
        }

        private static DB.UserPlayerSkill ToRecord(UserPlayerSkill item)
        {
            return new DB.UserPlayerSkill()
            {
                PlayerSkillId = item.PlayerSkillId,
                Level = item.Level,
                IsNew = item.IsNew
            };
        }

        public static IEnumerable<UserPlayerSkill> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayerSkill>().ToList().Select(Map).ToList();
        }

        public static void Save(UserPlayerSkill item)
        {
            var record = ToRecord(item);
            if (IDataAccessObjectExtensionMethods.Connection.Update(record) == 0)
            {
                IDataAccessObjectExtensionMethods.Connection.Insert(record);
            }
        }
    }
}
