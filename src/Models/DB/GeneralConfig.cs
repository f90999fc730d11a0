/*
 * Key and value rows of numeric settings; every Value is a float, so whole-number settings must be
 * converted by the caller.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("general_config")]
    public class GeneralConfig : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("general_config_id")]
        public int GeneralConfigId { get; set; }

        [Column("key")]
        public string Key { get; set; }

        [Column("value")]
        public float Value { get; set; }
    }
}
