/*
 * Maps user_customization_spot, which records which customization id fills a spot of a given
 * customization type, along with a remaining pet wait time. The id is generated, so rows are found
 * through the customization type index, which is not unique.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table ("user_customization_spot")]
    public class UserCustomizationSpot : IDataAccessObject
    {
        #region Properties
        [Column("user_customization_spot_id"), AutoIncrement, PrimaryKey]
        public int UserCustomizationSpotId { get; set; }

        [Column("customization_type"), Indexed]
        public string CustomizationType { get; set; }

        [Column("customization_id")]
        public int CustomizationId { get; set; }

        [Column("remain_pet_wait_time")]
        public int RemainPetWaitTime { get; set; }
        #endregion
    }
}
