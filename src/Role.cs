/*
 * Holds a player's saved role state: item counts, diamonds, per-activity theme objects, mails and
 * per-day and task counters. Bonuses granted through GiveBonus update Items and also queue in an
 * unsaved list. ExportBonus drains that list into a reply. GetTheme creates activity data lazily
 * from config and relinks each theme to this role, since the back-references are not serialised.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 玩家的角色：背包和钻石
    /// </summary>
    public class Role
    {
        /// <summary>
        /// Not serialised, so it must be set again after loading. Guid below dereferences it and
        /// fails while it is null.
        /// </summary>
        [JsonIgnore]
        public Player Player { get; set; }

        [JsonIgnore]
        public long Guid => this.Player.Guid;

        public int Diamond { get; set; }

        public Dictionary<int, int> Items { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// 活动id => 活动数据
        /// </summary>
        [JsonProperty(ItemTypeNameHandling = TypeNameHandling.Auto)]
        public Dictionary<int, Theme> Themes { get; set; } = new Dictionary<int, Theme>();

        /// <summary>
        /// 上次导出后发的奖励
        /// </summary>
        private readonly List<BonusInfo> unexported = new List<BonusInfo>();

        /// <summary>
        /// 取活动数据，第一次取时按活动配置新建；没有这个活动或类型不对时为null
        /// </summary>
        public T GetTheme<T>(int id) where T : Theme, new()
        {
            if (!this.Themes.TryGetValue(id, out Theme theme))
            {
                ThemesConfig config = ThemesConfigCategory.Instance.Get(id);
                // The config's Type must equal T's simple class name, e.g. "ValentineQuestion" for
                // GetTheme<ValentineQuestion>. Otherwise nothing is created or stored.
                if (config == null || config.Type != typeof(T).Name)
                {
                    return null;
                }
                // The new theme copies StartTime from the config. It is stored, so later calls
                // return this same object.
                theme = new T { ID = id, StartTime = config.StartTime };
                this.Themes[id] = theme;
            }
            // Role is rebound on every fetch because the property is JsonIgnore and is null on a
            // theme just read from a save.
            theme.Role = this;
            // If a stored theme has a different runtime type than T, the cast gives null.
            return theme as T;
        }

        public int GetItemNum(int itemId)
        {
            return this.Items.GetValue(itemId);
        }

        public void CostItem(int itemId, int num, string reason, bool notify = false)
        {
            // No lower bound is checked here. A caller that must not overdraw compares GetItemNum
            // first.
            this.Items[itemId] = this.GetItemNum(itemId) - num;
        }

        public void Cost(int itemId, int num, string reason)
        {
            this.CostItem(itemId, num, reason);
        }

        public void Cost(int[] items, int[] nums, string reason)
        {
            // Items and nums are paired by index, so nums must be at least as long as items.
            for (int i = 0; i < items.Length; i++)
            {
                this.CostItem(items[i], nums[i], reason);
            }
        }

        public bool CheckDiamond(int num)
        {
            return this.Diamond >= num;
        }

        public void UseDiamond(int num, string reason)
        {
            // No check against the balance is made; CheckDiamond is the separate test.
            this.Diamond -= num;
        }

        public void GiveBonus(int classId, int amount, string reason)
        {
            this.Items[classId] = this.GetItemNum(classId) + amount;
            // Recording the grant here lets the next ExportBonus report it to the client.
            this.unexported.Add(new BonusInfo(classId, amount));
        }

        public void GiveBonus(BonusInfo info, string reason)
        {
            this.GiveBonus(info.ClassId, info.Amount, reason);
        }

        public void GiveBonus(List<BonusInfo> infos, string reason)
        {
            foreach (BonusInfo info in infos)
            {
                this.GiveBonus(info, reason);
            }
        }

        /// <summary>
        /// 导出上次导出后发的奖励给客户端：物品id => 数量
        /// </summary>
        public DData ExportBonus()
        {
            DData bonus = new DData();
            foreach (BonusInfo info in this.unexported)
            {
                // Keys are item ids written as strings; values are the granted amounts.
                bonus.AddInt(info.ClassId.ToString(), info.Amount);
            }
            // Clearing makes each grant export once. RoleCommandDispatcher.Handle calls this
            // before a command, so a reply carries only that command's grants.
            this.unexported.Clear();
            return bonus;
        }

        public List<Mail> Mails { get; set; } = new List<Mail>();

        /// <summary>
        /// 邮件有变化时加一，客户端据此刷新
        /// </summary>
        public int MailVersion { get; set; }

        // 回归活动的主活动，没有时为null
        public Theme GetThemeWelcomeBackMain()
        {
            // Takes the first config whose Type is exactly ThemeWelcomeBack. Configs typed as its
            // subclasses, such as ThemeWelcomeBackDaily, carry other names and are passed over.
            foreach (ThemesConfig config in ThemesConfigCategory.Instance.GetAll())
            {
                if (config.Type == nameof(ThemeWelcomeBack))
                {
                    return this.GetTheme<ThemeWelcomeBack>(config.Id);
                }
            }
            return null;
        }

        // 今天的记录：记录类型 => 数量
        public Dictionary<int, int> DailyRecords { get; set; } = new Dictionary<int, int>();

        public long RecordDay { get; set; }

        public void AddDailyRecord(int recordType, int add)
        {
            // The stored day start is compared with today's. The first add on a new day clears
            // every counter before counting. Example: RecordDay is yesterday, so the counters are
            // cleared and this type starts from add.
            long day = DateMgr.Game.GetDayStartTime();
            if (this.RecordDay != day)
            {
                this.RecordDay = day;
                this.DailyRecords.Clear();
            }
            this.DailyRecords[recordType] = this.DailyRecords.GetValue(recordType) + add;
        }

        /// <summary>
        /// 任务类型 => 完成记录
        /// </summary>
        public Dictionary<int, int> TaskRecords { get; set; } = new Dictionary<int, int>();

        public int GetTaskRecord(int questType)
        {
            return this.TaskRecords.GetValue(questType);
        }
    }
}
