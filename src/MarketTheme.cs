using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 集市活动的角色数据
    /// </summary>
    public class MarketTheme : Theme
    {
        /// <summary>
        /// 交换物no => 已换次数
        /// </summary>
        public Dictionary<int, int> Exchanged { get; set; } = new Dictionary<int, int>();
    }
}
