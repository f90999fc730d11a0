/*
 * Reads every DB.Tag row into a business Tag.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class TagDao
    {
        private static Tag Map(DB.Tag record)
        {
            return new Tag()
            {
                TagId = record.TagId,
                TagType = record.TagType,
                Icon = record.Icon
            };
        }

        public static IEnumerable<Tag> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Tag>().ToList().Select(Map).ToList();
        }
    }
}
