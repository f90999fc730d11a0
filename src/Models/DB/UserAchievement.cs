/*
 * Maps user_achievement, the player's saved progress per achievement: its type, level, amount, and
 * whether it has been submitted socially.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("user_achievement")]
    public class UserAchievement : IDataAccessObject
    {
        #region Properties

        /// <summary>
        /// Generated on insert and written back to this property by SQLite4Unity3d.
        /// </summary>
        [Column("achievement_id"), AutoIncrement, PrimaryKey]
        public int AchievementId { get; set; }

        [Column("achievement_type")]
        public string AchievementType { get; set; }

        [Column("level")]
        public int Level { get; set; }

        [Column("amount")]
        public int Amount { get; set; }

        [Column("social_achievement_submitted")]
        public bool SocialAchievementSubmitted { get; set; }
        #endregion
    }
}
