/*
 * A player skill from the config: icon, unlock level and order.
 */

namespace QUARENEX.Business
{
    public class PlayerSkill
    {
        public int PlayerSkillId { get; set; }
        public string Icon { get; set; }
        public int UnlockDinerLevel { get; set; }
        public int Order { get; set; }
    }
}
