/*
 * Row shape of a magic powder effect: an effect type, a float amount, an icon and a float weight.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("magic_powder_effect")]
    public class MagicPowderEffect : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("magic_powder_effect_id")]
        public int MagicPowderEffectId { get; set; }

        [Column("effect_type")]
        public string EffectType { get; set; }

        /// <summary>
        /// sqlite-net reads REAL values as double and narrows them to float here, so very precise
        /// values are rounded.
        /// </summary>
        [Column("amount")]

        public float Amount { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("weight")]
        public float Weight { get; set; }
    }
}
