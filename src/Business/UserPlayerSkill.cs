/*
 * The player's level in one player skill, with its config row and the current and next level rows
 * (null at level 0 and at the top).
 */

namespace QUARENEX.Business
{
    public class UserPlayerSkill : BaseBusinessObject
    {
        public int PlayerSkillId { get; set; }
        private int _level;
        public int Level { get { return _level; } set { SetProperty(ref _level, value); } }
        private bool _isNew;
        public bool IsNew { get { return _isNew; } set { SetProperty(ref _isNew, value); } }
        public PlayerSkill PlayerSkill { get; set; }
        public PlayerSkillLevel CurrentPlayerSkillLevel { get; set; }
        public PlayerSkillLevel NextPlayerSkillLevel { get; set; }
    }
}
