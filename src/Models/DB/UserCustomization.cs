/*
 * Maps user_customization, one row per customization id recording whether it is unlocked and
 * whether it is still marked new.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table ("user_customization")]
    public class UserCustomization : IDataAccessObject
    {
        #region Properties

        [Column("customization_id"), PrimaryKey]
        public int CustomizationId { get; set; }

        [Column("is_unlocked")]
        public bool IsUnlocked { get; set; }

        [Column("is_new")]
        public bool IsNew { get; set; }
        #endregion
    }
}
