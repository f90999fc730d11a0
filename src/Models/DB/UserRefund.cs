/*
 * Maps a user_refund row that links a RefundType string to a RefundReferenceId. No uniqueness is
 * declared, so the same pair can be stored more than once.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_refund")]
    public class UserRefund : IDataAccessObject
    {
        /// <summary>
        /// The order of these attributes does not matter. SQLite generates the id on insert.
        /// </summary>
        [SQLite4Unity3d.Column("user_refund_id")]
        [SQLite4Unity3d.AutoIncrement]
        [SQLite4Unity3d.PrimaryKey]
        public int UserRefundId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("refund_type")]
        public string RefundType
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("refund_reference_id")]
        public int RefundReferenceId
        {
            get;
            set;
        }
    }
}
