/*
 * Loads every chef challenge recipe row and maps it field by field to the business
 * ChefChallengeRecipe. Rows for all diner levels and slots come back, because the query has no
 * Where clause.
 */
using QUARENEX.Models.DB;
using Melsatra.Data;
using System.Collections.Generic;
using System.Linq;

namespace QUARENEX.Models
{
    public static class ChefChallengeRecipeDao
    {
        #region Map
        /// <summary>
        /// QUARENEX.Business is written out because only QUARENEX.Models.DB is imported; importing both
        /// namespaces would make the record name ambiguous.
        /// </summary>
        private static QUARENEX.Business.ChefChallengeRecipe Map(ChefChallengeRecipe record)
        {
            return new QUARENEX.Business.ChefChallengeRecipe()
            {
                ChefChallengeRecipeId = record.ChefChallengeRecipeId,
                DinerLevel = record.DinerLevel,
                Slot = record.Slot,
                ChefChallengeType = record.ChefChallengeType,
                ToolType = record.ToolType,
                ReferenceId = record.ReferenceId,
                Rating = record.Rating,
                CutsceneOrder = record.CutsceneOrder
            };
        }
        #endregion

        #region Select

        public static IEnumerable<QUARENEX.Business.ChefChallengeRecipe> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<ChefChallengeRecipe>().ToList().Select(Map);
        }
        #endregion
    }
}
