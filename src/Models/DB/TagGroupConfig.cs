/*
 * Maps tag_group_config, which puts tags into numbered groups with one row per group member. The
 * group column is indexed, so all tags of a group come from one lookup.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("tag_group_config")]
    public class TagGroupConfig : IDataAccessObject
    {
        #region Properties
        [Column("tag_group_config_id"), PrimaryKey, AutoIncrement]
        public int TagGroupConfigId { get; set; }

        [Column("tag_group"), Indexed]
        public int TagGroup { get; set; }

        [Column("tag_id")]
        public int TagId { get; set; }
        #endregion
    }
}
