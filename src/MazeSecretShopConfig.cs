/*
 * Secret shop item row: a cost count and the rewards it buys, returned as the stored list.
 */
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 迷宫神秘商店的商品：花CostCount钻石买Bonus
    /// </summary>
    public class MazeSecretShopConfig : IConfig
    {
        public int Id { get; set; }

        public int CostCount { get; set; }

        public List<BonusInfo> Bonus { get; set; }

        public List<BonusInfo> GetBonusInfos()
        {
            return this.Bonus;
        }
    }
}
