/*
 * One level of a player skill from the config: its amount and upgrade price.
 */

namespace QUARENEX.Business
{
    public class PlayerSkillLevel
    {
        public int PlayerSkillLevelId { get; set; }
        public int PlayerSkillId { get; set; }
        public int Level { get; set; }
        public float Amount { get; set; }
        public string UpgradeCurrencyType { get; set; }
        public int UpgradeCurrencyAmount { get; set; }
    }
}
