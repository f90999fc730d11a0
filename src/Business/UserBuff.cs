/*
 * An active or spent buff: its amount and remaining time, with its config row.
 */

namespace QUARENEX.Business
{
    public class UserBuff : BaseBusinessObject
    {
        public int BuffId { get; set; }
        public float BuffAmount { get; set; }
        private int _remainTime;
        public int RemainTime { get { return _remainTime; } set { SetProperty(ref _remainTime, value); } }
        public Buff Buff { get; set; }
    }
}
