/*
 * Builds the board of one Theme from YummyDrawPropConfig rows, keyed by cell number No.
 */
using System.Collections.Generic;

namespace ETModel
{
    public class YummyDrawPropConfigCategory : ConfigCategory<YummyDrawPropConfigCategory, YummyDrawPropConfig>
    {
        // 活动的棋盘：格子序号 => 格子
        public Dictionary<int, YummyDrawPropConfig> GetConfigs(int themeId)
        {
            Dictionary<int, YummyDrawPropConfig> configs = new Dictionary<int, YummyDrawPropConfig>();
            foreach (YummyDrawPropConfig config in this.GetAll())
            {
                if (config.Theme == themeId)
                {
                    // A later row with the same No overwrites an earlier one. If no row matches
                    // the theme, the dictionary stays empty rather than null.
                    configs[config.No] = config;
                }
            }
            return configs;
        }
    }
}
