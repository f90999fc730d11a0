/*
 * Links an ingredient group number to ingredient types, one row per pair; the group column is
 * indexed but not unique, so one group spans several rows.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("ingredient_group_config")]
    public class IngredientGroupConfig : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("ingredient_group_config_id")]
        public int IngredientGroupConfigId { get; set; }

        [Indexed, Column("ingredient_group")]
        public int IngredientGroup { get; set; }

        [Column("ingredient_type")]
        public string IngredientType { get; set; }
    }
}
