/*
 * The class and table names differ: RushGemConfig maps to the rush_gem table, and each row pairs a
 * remaining time with a number of seconds per gem.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("rush_gem")]
    public class RushGemConfig : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("rush_gem_id")]
        public int RushGemId { get; set; }

        [Column("remain_time")]
        public int RemainTime { get; set; }

        [Column("second_per_gem")]
        public int SecondPerGem { get; set; }
    }
}
