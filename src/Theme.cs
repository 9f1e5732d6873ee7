/*
 * Base for per-role activity data saved with the role. It tracks join count, progress and claimed
 * reward ids. Its open window is read live from the activity config by ID.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 角色的活动数据，存在角色存档里
    /// </summary>
    public abstract class Theme
    {
        public int ID { get; set; }

        /// <summary>
        /// Copied from the config when Role.GetTheme creates the theme; IsOpening reads the
        /// config's times, not this.
        /// </summary>
        public long StartTime { get; set; }

        public int JoinTimes { get; set; }

        public int ProgValue { get; set; }

        /// <summary>
        /// 已领奖的id
        /// </summary>
        public HashSet<int> Bonused { get; set; } = new HashSet<int>();

        /// <summary>
        /// Set by Role.GetTheme on each fetch; null on a theme just loaded until then.
        /// </summary>
        [JsonIgnore]
        public Role Role { get; set; }

        public ThemesConfig GetConfig()
        {
            // Null when no config exists for this ID, which makes IsOpening false.
            return ThemesConfigCategory.Instance.Get(this.ID);
        }

        public bool IsOpening()
        {
            ThemesConfig config = this.GetConfig();
            int now = DateMgr.Game.Now;
            // The window is half-open. Example: StartTime 100 and EndTime 200 are open at 199 and
            // closed at 200.
            return config != null && now >= config.StartTime && now < config.EndTime;
        }

        public bool IsBonused(int id)
        {
            return this.Bonused.Contains(id);
        }

        public void SetBonused(int id, bool value)
        {
            if (value)
            {
                this.Bonused.Add(id);
            }
            else
            {
                // Removing the id lets the reward be claimed again.
                this.Bonused.Remove(id);
            }
        }
    }
}
