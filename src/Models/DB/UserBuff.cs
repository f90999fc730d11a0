/*
 * Maps user_buff, one saved row per buff id with a float amount and a remaining time. Because the
 * key is supplied, each buff has at most one row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("user_buff")]
    public class UserBuff : IDataAccessObject
    {
        #region Properties
        [Column("buff_id"), PrimaryKey]
        public int BuffId { get; set; }

        [Column("buff_amount")]
        public float BuffAmount { get; set; }

        [Column("remain_time")]
        public int RemainTime { get; set; }
        #endregion
    }
}
