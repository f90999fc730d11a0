/*
 * Maps a user_ingredient row with the stock and discovery flags for one ingredient. IngredientId
 * is a caller-supplied primary key without AutoIncrement, so each ingredient has at most one row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_ingredient")]
    public class UserIngredient : IDataAccessObject
    {
        [SQLite4Unity3d.Column("ingredient_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int IngredientId
        {
            get;
            set;
        }

        /// <summary>
        /// Quantity has no bound here. Nothing stops a negative count from being saved.
        /// </summary>
        [SQLite4Unity3d.Column("quantity")]
        public int Quantity
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("is_new")]
        public bool IsNew
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("pattern_discovered")]
        public bool PatternDiscovered
        {
            get;
            set;
        }
    }
}
