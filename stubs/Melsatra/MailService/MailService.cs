/*
 * Stand-in for the maker's mail server client. The mailbox is the JSON file mail.json in
 * Application.persistentDataPath (a list of MailInfo); a missing file is an empty mailbox. The
 * server answers at once: GetMailList returns the mails in file order, RemoveMail takes one mail
 * out of the file and returns it, or null when no mail has that id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Melsatra.MailService
{
    public class MailService
    {
        public static MailService Instance { get; } = new MailService();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "mail.json"); }
        }

        public void GetMailList(Action<List<MailInfo>> callback)
        {
            callback(Read());
        }

        public void RemoveMail(string mailId, Action<MailInfo> callback)
        {
            var list = Read();
            var mail = list.Find(x => x.MailId == mailId);
            if (mail != null)
            {
                list.Remove(mail);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(list));
            }
            callback(mail);
        }

        private static List<MailInfo> Read()
        {
            if (!File.Exists(FilePath))
            {
                return new List<MailInfo>();
            }
            return JsonSerializer.Deserialize<List<MailInfo>>(File.ReadAllText(FilePath)) ?? new List<MailInfo>();
        }
    }
}
