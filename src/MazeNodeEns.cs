/*
 * One maze node: its index key, kind and state as enum ints, battle level, matched team index and
 * a bit set of shop purchases.
 */
namespace ETModel
{
    /// <summary>
    /// 迷宫的一个点
    /// </summary>
    public class MazeNodeEns
    {
        public string Index { get; set; }

        public int NodeType { get; set; }

        public int NodeState { get; set; }

        public int BattleLevel { get; set; }

        /// <summary>
        /// 匹配到的对手队伍在MatchTeamComponent里的索引
        /// </summary>
        public string TeamIndex { get; set; }

        /// <summary>
        /// 商店已买的商品，按位
        /// </summary>
        public int ShopFlag { get; set; }

        public bool CheckShopFlag(int itemIndex)
        {
            // Bit n marks item n, e.g. ShopFlag 5 (binary 101) means items 0 and 2 were bought;
            // only indexes 0 to 31 fit in the int.
            return (this.ShopFlag & (1 << itemIndex)) != 0;
        }

        public void SetShopFlag(int itemIndex, bool value)
        {
            this.ShopFlag = value ? this.ShopFlag | (1 << itemIndex) : this.ShopFlag & ~(1 << itemIndex);
        }
    }
}
