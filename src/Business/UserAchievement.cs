/*
 * The player's progress on one achievement type, with the config step being worked on.
 */

namespace QUARENEX.Business
{
    public class UserAchievement : BaseBusinessObject
    {
        public int AchievementId { get; set; }
        public string AchievementType { get; set; }
        private int _level;
        public int Level { get { return _level; } set { SetProperty(ref _level, value); } }
        private int _amount;
        public int Amount { get { return _amount; } set { SetProperty(ref _amount, value); } }
        public bool SocialAchievementSubmitted { get; set; }
        public Achievement Achievement { get; set; }
    }
}
