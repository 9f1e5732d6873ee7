/*
 * Config row for one market exchange, with cost and reward each held as parallel item-id and count
 * arrays.
 */
namespace ETModel
{
    /// <summary>
    /// 集市交换物：每次花CostItems换Items，最多换Limit次
    /// </summary>
    public class MarketExchangeConfig : IConfig
    {
        public int Id { get; set; }

        public int[] CostItems { get; set; }

        public int[] CostNums { get; set; }

        public int[] Items { get; set; }

        public int[] Nums { get; set; }

        public int Limit { get; set; }
    }
}
