/*
 * Mail request handlers as extensions on MailComponent. Refresh lists every mail of the role as a
 * DData, claim-all grants the attachments of each unclaimed mail and bumps the role's mail
 * version, and version returns that counter.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public static class MailComponentSystem
    {
        public static async ETTask<DData> CMD_MAIL_REFRESH(this MailComponent self, Role role, DData args)
        {
            List<DData> mails = new List<DData>();
            foreach (Mail mail in role.Mails)
            {
                mails.Add(new DData("id", mail.Id, "title", mail.Title, "content", mail.Content, "attachments", mail.Attachments,
                    "read", mail.IsRead, "claimed", mail.IsClaimed));
            }
            return new DData("mails", mails);
        }

        /// <summary>
        /// 领取所有未领的附件
        /// </summary>
        public static async ETTask<DData> CMD_MAIL_ATTACHEDALL(this MailComponent self, Role role, DData args)
        {
            List<long> ids = new List<long>();
            foreach (Mail mail in role.Mails)
            {
                // Claimed mails and mails without attachments are skipped, so a repeated call
                // finds nothing and returns the error.
                if (mail.IsClaimed || mail.Attachments.Count == 0)
                {
                    continue;
                }
                // Rewards are granted before the mail is flagged, one GiveBonus per mail with the
                // same reason.
                role.GiveBonus(mail.Attachments, "邮件");
                mail.IsClaimed = true;
                mail.IsRead = true;
                ids.Add(mail.Id);
            }
            if (ids.Count == 0)
            {
                // Nothing claimed returns Data_Error and leaves MailVersion unchanged.
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            // The version rises once per successful call, however many mails were claimed.
            ++role.MailVersion;
            return new DData("bonus", role.ExportBonus(), "ids", ids);
        }

        public static async ETTask<DData> CMD_MAIL_VERSION(this MailComponent self, Role role, DData args)
        {
            return new DData("version", role.MailVersion);
        }
    }
}
