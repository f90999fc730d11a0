/*
 * Maps a user_shop_gacha row with the energy and its refresh countdown for one shop gacha.
 * ShopGachaId is a caller-supplied key, so each gacha has at most one row.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [SQLite4Unity3d.Table("user_shop_gacha")]
    public class UserShopGacha : IDataAccessObject
    {
        [SQLite4Unity3d.Column("shop_gacha_id")]
        [SQLite4Unity3d.PrimaryKey]
        public int ShopGachaId
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("energy")]
        public int Energy
        {
            get;
            set;
        }

        [SQLite4Unity3d.Column("energy_refresh_remain_time")]
        public int EnergyRefreshRemainTime
        {
            get;
            set;
        }
    }
}
