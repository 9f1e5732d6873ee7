/*
 * Wraps an activity config for server-wide rank activities. It exposes the name and the start time
 * as the board's period key.
 */
namespace ETModel
{
    // 服务器上一个排行活动的状态，按活动配置和时间算
    public class ThemeRankHandler
    {
        public ThemesConfig Config { get; }

        public ThemeRankHandler(ThemesConfig config)
        {
            this.Config = config;
        }

        public string Name => this.Config.Name;

        // 排行榜的期号：活动开始时间
        public long RankDate => this.Config.StartTime;

        /// <summary>
        /// The base handler always reports stage 1; subclasses derive it from time.
        /// </summary>
        public virtual int Stage => 1;
    }
}
