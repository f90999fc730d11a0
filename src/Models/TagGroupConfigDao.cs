/*
 * Reads every DB.TagGroupConfig row into a business TagGroupConfig.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class TagGroupConfigDao
    {
        private static TagGroupConfig Map(DB.TagGroupConfig record)
        {
            return new TagGroupConfig()
            {
                TagGroupConfigId = record.TagGroupConfigId,
                TagGroup = record.TagGroup,
                TagId = record.TagId
            };
        }

        public static IEnumerable<TagGroupConfig> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.TagGroupConfig>().ToList().Select(Map).ToList();
        }
    }
}
