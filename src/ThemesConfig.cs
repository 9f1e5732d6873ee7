/*
 * Activity config row: id, name, the theme class name Role.GetTheme matches against, the open
 * window and the activity item id.
 */
namespace ETModel
{
    /// <summary>
    /// 活动配置：Type是角色活动数据的类名，开放时间为[StartTime, EndTime)，单位秒
    /// </summary>
    public class ThemesConfig : IConfig
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public long StartTime { get; set; }

        public long EndTime { get; set; }

        /// <summary>
        /// 活动道具
        /// </summary>
        public int Item { get; set; }

        /// <summary>
        /// ValentineQuestion grants this item as its score reward.
        /// </summary>
        public int GetItem()
        {
            return this.Item;
        }
    }
}
