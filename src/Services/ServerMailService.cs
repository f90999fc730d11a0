/*
 * Fetches the player's server mail for the mailbox panel. The list is asked from the mail server
 * unless useCache is set and an earlier answer is kept, in which case that answer is given.
 */
using System;
using System.Collections.Generic;
using Melsatra.MailService;

namespace QUARENEX.Services
{
    public class ServerMailService
    {
        private List<MailInfo> _mailList;

        public void GetMailList(Action<List<MailInfo>> callback, bool useCache)
        {
            if (useCache && _mailList != null)
            {
                callback(_mailList);
                return;
            }
            MailService.Instance.GetMailList(mailList =>
            {
                _mailList = mailList;
                callback(mailList);
            });
        }
    }
}
