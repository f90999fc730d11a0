/*
 * Maps one row of the user_data table through SQLite4Unity3d attributes, holding the player's
 * currencies, diner and inventory levels, countdown values, current NPC and trigger-event ids,
 * launch and sign-out details, and a few popup flags. Each property is bound to the column string
 * in its attribute, not to the property name. Renaming a property keeps existing save rows
 * readable, but changing a column string stops the stored field from loading. The class holds
 * state only and has no logic.
 */
using System;
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Rows are stored in user_data. Every column below is looked up by the string in its Column
    /// attribute.
    /// </summary>
    [SQLite4Unity3d.Table("user_data")]
    public class UserData : IDataAccessObject
    {
        /// <summary>
        /// With AutoIncrement, sqlite-net leaves this column out of the insert and writes the id
        /// SQLite generates back into UserId. Any value set before inserting is ignored.
        /// </summary>
        [SQLite4Unity3d.Column("user_id")]
        [SQLite4Unity3d.PrimaryKey]
        [SQLite4Unity3d.AutoIncrement]
        public int UserId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("name")]
        public string Name
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("gender")]
        public string Gender
        {
            get;
            set;
        }

        /// <summary>
        /// The currency balances are plain ints with no bounds here. A negative or overflowing
        /// value would be stored exactly as given.
        /// </summary>
        [SQLite4Unity3d.Column("user_coin")]
        public int UserCoin
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("user_gem")]
        public int UserGem
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("user_cash")]
        public int UserCash
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("user_magic_powder")]
        public int UserMagicPowder
        {
            get;
            set;
        }

        /// <summary>
        /// Time-like ints such as this one and the other RemainTime and RecoverTime columns carry
        /// no unit here. They are stored exactly as the counting code leaves them.
        /// </summary>
        [SQLite4Unity3d.Column("shop_buy_refresh_remain_time")]
        public int ShopBuyRefreshRemainTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("diner_level")]
        public int DinerLevel
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("inventory_level")]
        public int InventoryLevel
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("next_shiny_remain_count")]
        public int NextShinyRemainCount
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("npc_appear_remain_time")]
        public int NpcAppearRemainTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("current_npc_id")]
        public int CurrentNpcId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("current_trigger_event_id")]
        public int CurrentTriggerEventId
        {
            get;
            set;
        }

        /// <summary>
        /// Bool columns like this one are stored by SQLite as integers 0 or 1.
        /// </summary>
        [SQLite4Unity3d.Column("chef_challenge_bubble_shown")]
        public bool ChefChallengeBubbleShown
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("video_event_recover_time")]
        public int VideoEventRecoverTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("video_retry_recover_time")]
        public int VideoRetryRecoverTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("inited")]
        public bool Inited
        {
            get;
            set;
        }

        /// <summary>
        /// How DateTime columns such as LaunchTime and SignOutTime are stored (ticks or text)
        /// depends on how the connection is opened. That setting must stay the same for saved
        /// values to read back correctly.
        /// </summary>
        [SQLite4Unity3d.Column("launch_time")]
        public DateTime LaunchTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("launch_version")]
        public string LaunchVersion
        {
            get;
            set;
        }

        /// <summary>
        /// GameTime is a single-precision float with about seven significant digits. As the total
        /// grows, small amounts added to it lose precision.
        /// </summary>
        [SQLite4Unity3d.Column("game_time")]
        public float GameTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("sign_out_time")]
        public DateTime SignOutTime
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("show_diner_level_up")]
        public bool ShowDinerLevelUp
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("show_shop_refreshed")]
        public bool ShowShopRefreshed
        {
            get;
            set;
        }
    }
}
