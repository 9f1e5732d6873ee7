/*
 * Looks up YummyDrawLevelConfig rows by Theme and Level.
 */
namespace ETModel
{
    public class YummyDrawLevelConfigCategory : ConfigCategory<YummyDrawLevelConfigCategory, YummyDrawLevelConfig>
    {
        public YummyDrawLevelConfig GetConfig(int themeId, int level)
        {
            return this.GetAll().Find(config => config.Theme == themeId && config.Level == level);
        }

        public int GetGroupCount(int themeId)
        {
            // Counts every row of the theme; if levels 1 to 5 are each listed once, it returns 5.
            return this.GetAll().FindAll(config => config.Theme == themeId).Count;
        }
    }
}
