/*
 * A cooking tool from the config: type, rarity, order, unlock condition, cook time, skill,
 * animator and icon.
 */

namespace QUARENEX.Business
{
    public class Tool
    {
        public int ToolId { get; set; }
        public string ToolType { get; set; }
        public int Rarity { get; set; }
        public int Order { get; set; }
        public int UnlockDinerLevel { get; set; }
        public string UnlockType { get; set; }
        public int UnlockRequireAmount { get; set; }
        public int GachaTime { get; set; }
        public string ToolSkillType { get; set; }
        public float ToolSkillAmount { get; set; }
        public string AnimatorName { get; set; }
        public string Icon { get; set; }
    }
}
