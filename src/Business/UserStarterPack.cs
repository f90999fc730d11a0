/*
 * The current starter pack offer (Active or Cooldown) and its timer, with its store product.
 */

namespace QUARENEX.Business
{
    public class UserStarterPack : BaseBusinessObject
    {
        public int UserStarterPackId { get; set; }
        public int StarterPackConfigId { get; set; }
        private string _actionType;
        public string ActionType { get { return _actionType; } set { SetProperty(ref _actionType, value); } }
        private int _actionRemainTime;
        public int ActionRemainTime { get { return _actionRemainTime; } set { SetProperty(ref _actionRemainTime, value); } }
        public bool Purchased { get; set; }
        public bool AutoPopupShown { get; set; }
        public StoreProduct StoreProduct { get; set; }
    }
}
