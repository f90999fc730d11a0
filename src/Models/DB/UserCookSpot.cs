/*
 * Maps user_cook_spot, the saved state of each cooking spot: its tool, two ingredient ids, an
 * action type, the remaining time and a magic powder flag.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("user_cook_spot")]
    public class UserCookSpot : IDataAccessObject
    {
        #region Properties
        /// <summary>
        /// Spot numbers are the key and the data supplies them, so each spot has exactly one row.
        /// </summary>
        [Column("spot"),PrimaryKey]
        public int Spot { get; set; }

        [Column("tool_id")]
        public int ToolId { get; set; }

        [Column("ingredient_1_id")]
        public int Ingredient1Id { get; set; }

        [Column("ingredient_2_id")]
        public int Ingredient2Id { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("remain_time")]
        public int RemainTime { get; set; }

        [Column("with_magic_powder")]
        public bool WithMagicPowder { get; set; }
        #endregion
    }
}
