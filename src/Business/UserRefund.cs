/*
 * A tool or customization price owed back to the player.
 */

namespace QUARENEX.Business
{
    public class UserRefund
    {
        public int UserRefundId { get; set; }
        public string RefundType { get; set; }
        public int RefundReferenceId { get; set; }
    }
}
