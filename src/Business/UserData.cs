/*
 * The player's single save row (currencies, levels, timers, NPC state), plus the config rows and
 * flags that UserService keeps current for the views: the next diner level, the current and next
 * inventory level (null at the top), the current NPC and the badge flags.
 */
using System;

namespace QUARENEX.Business
{
    /// <summary>
    /// Each property with a private backing field is assigned through SetProperty, inherited from
    /// BaseBusinessObject. The auto-properties, such as UserId, Name, Inited, LaunchTime and
    /// SignOutTime, only store their value and run nothing else when assigned.
    /// </summary>
    public class UserData : BaseBusinessObject
    {
        public int UserId { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Change currencies through the UserCoin, UserGem, UserCash and UserMagicPowder
        /// properties, not the underscore fields, because writing a field directly skips the
        /// SetProperty call.
        /// </summary>
        private int _userCoin;
        public int UserCoin { get { return _userCoin; } set { SetProperty(ref _userCoin, value); } }
        private int _userGem;
        public int UserGem { get { return _userGem; } set { SetProperty(ref _userGem, value); } }
        private int _userCash;
        public int UserCash { get { return _userCash; } set { SetProperty(ref _userCash, value); } }
        private int _userMagicPowder;
        public int UserMagicPowder { get { return _userMagicPowder; } set { SetProperty(ref _userMagicPowder, value); } }
        private int _shopBuyRefreshRemainTime;
        public int ShopBuyRefreshRemainTime { get { return _shopBuyRefreshRemainTime; } set { SetProperty(ref _shopBuyRefreshRemainTime, value); } }
        private int _dinerLevel;
        public int DinerLevel { get { return _dinerLevel; } set { SetProperty(ref _dinerLevel, value); } }
        private int _inventoryLevel;
        public int InventoryLevel { get { return _inventoryLevel; } set { SetProperty(ref _inventoryLevel, value); } }
        public int NextShinyRemainCount { get; set; }
        public int NpcAppearRemainTime { get; set; }
        /// <summary>
        /// CurrentNpcId holds only the id, and the CurrentNpc row below is set separately, so code
        /// that changes one must also set the other to keep them matching.
        /// </summary>
        public int CurrentNpcId { get; set; }
        public int CurrentTriggerEventId { get; set; }
        public bool ChefChallengeBubbleShown { get; set; }
        public int VideoEventRecoverTime { get; set; }
        private int _videoRetryRecoverTime;
        public int VideoRetryRecoverTime { get { return _videoRetryRecoverTime; } set { SetProperty(ref _videoRetryRecoverTime, value); } }
        public bool Inited { get; set; }
        /// <summary>
        /// An unset DateTime here is default(DateTime), which is DateTime.MinValue, so a check for
        /// a recorded time must compare against that value rather than null.
        /// </summary>
        public DateTime LaunchTime { get; set; }
        public string LaunchVersion { get; set; }
        public float GameTime { get; set; }
        public DateTime SignOutTime { get; set; }
        public bool ShowDinerLevelUp { get; set; }
        private bool _showShopRefreshed;
        public bool ShowShopRefreshed { get { return _showShopRefreshed; } set { SetProperty(ref _showShopRefreshed, value); } }
        private Npc _currentNpc;
        public Npc CurrentNpc { get { return _currentNpc; } set { SetProperty(ref _currentNpc, value); } }
        /// <summary>
        /// NextDinerLevel, CurrentInventoryLevel and NextInventoryLevel are plain auto-properties,
        /// unlike CurrentNpc, so replacing them calls no SetProperty.
        /// </summary>
        public DinerLevel NextDinerLevel { get; set; }
        public InventoryLevel CurrentInventoryLevel { get; set; }
        public InventoryLevel NextInventoryLevel { get; set; }
        private bool _hasAchievementReward;
        public bool HasAchievementReward { get { return _hasAchievementReward; } set { SetProperty(ref _hasAchievementReward, value); } }
        private bool _hasServerMail;
        public bool HasServerMail { get { return _hasServerMail; } set { SetProperty(ref _hasServerMail, value); } }
        private bool _hasUserRefund;
        public bool HasUserRefund { get { return _hasUserRefund; } set { SetProperty(ref _hasUserRefund, value); } }
        /// <summary>
        /// NeedFacebookSave is a plain flag with no SetProperty, so setting it runs no other code
        /// in this class.
        /// </summary>
        public bool NeedFacebookSave { get; set; }
    }
}
