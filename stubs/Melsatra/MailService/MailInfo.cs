/*
 * Stand-in for the maker's mail server record: one mail with its title, message and rewards.
 */
using System.Collections.Generic;

namespace Melsatra.MailService
{
    public class MailInfo
    {
        public string MailId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public List<MailRewardInfo> RewardList { get; set; } = new List<MailRewardInfo>();
    }
}
