/*
 * A role's mail record: text, a reward attachment list that starts empty instead of null, and read
 * and claimed flags.
 */
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 角色的邮件
    /// </summary>
    public class Mail
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public List<BonusInfo> Attachments { get; set; } = new List<BonusInfo>();

        public bool IsRead { get; set; }

        public bool IsClaimed { get; set; }
    }
}
