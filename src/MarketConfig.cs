/*
 * Config row for a market activity, loaded by MarketConfigCategory; each gacha pool is three
 * parallel arrays of item ids, counts and weights, matched by position.
 */
namespace ETModel
{
    /// <summary>
    /// 集市配置，Id是活动id；抽奖代币是活动道具（ThemesConfig.Item），普通扭蛋每次1个
    /// </summary>
    public class MarketConfig : IConfig
    {
        public int Id { get; set; }

        /// <summary>
        /// 星星扭蛋每次花的代币
        /// </summary>
        public int StarCost { get; set; }

        /// <summary>
        /// 集市货币，1个换Rate个代币
        /// </summary>
        public int Currency { get; set; }

        public int Rate { get; set; }

        /// <summary>
        /// 扭蛋奖池
        /// </summary>
        public int[] Items { get; set; }

        public int[] Nums { get; set; }

        public int[] Weights { get; set; }

        /// <summary>
        /// 星星扭蛋奖池
        /// </summary>
        public int[] StarItems { get; set; }

        public int[] StarNums { get; set; }

        public int[] StarWeights { get; set; }
    }
}
