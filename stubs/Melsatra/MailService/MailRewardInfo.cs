/*
 * Stand-in for the maker's mail server reward: a reward type ("coin", "gem", "cash",
 * "magic_powder") and its amount.
 */
namespace Melsatra.MailService
{
    public class MailRewardInfo
    {
        public string RewardType { get; set; }
        public double RewardValue { get; set; }
    }
}
