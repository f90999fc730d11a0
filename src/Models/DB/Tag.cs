/*
 * Maps the tag table: each tag has a supplied id, a type string and an icon name.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("tag")]
    public class Tag : IDataAccessObject
    {
        #region Properties
        [Column("tag_id"), PrimaryKey]
        public int TagId { get; set; }

        [Column("tag_type")]
        public string TagType { get; set; }

        [Column("icon")]
        public string Icon { get; set; }
        #endregion
    }
}
