/*
 * The energy of one shop gacha and its refresh timer, with its config row and the energy cap.
 */

namespace QUARENEX.Business
{
    public class UserShopGacha : BaseBusinessObject
    {
        public int ShopGachaId { get; set; }
        private int _energy;
        public int Energy { get { return _energy; } set { SetProperty(ref _energy, value); } }
        private int _energyRefreshRemainTime;
        public int EnergyRefreshRemainTime { get { return _energyRefreshRemainTime; } set { SetProperty(ref _energyRefreshRemainTime, value); } }
        public ShopGacha ShopGacha { get; set; }
        public int MaxEnergy { get; set; }
    }
}
