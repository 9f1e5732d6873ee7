/*
 * Shop row for the void clash activity: purchase costs and rewards as parallel id and count
 * arrays, plus rank and buy-count limits.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 魔渊鏖战商店：BuyLimet为1时是排名商品，活动结束后排名在前Rank名可买；Limit为限购次数，0不限
    public class VoidClashShopConfig : IConfig
    {
        public int Id { get; set; }

        public int BuyLimet { get; set; }

        public int Rank { get; set; }

        public int Limit { get; set; }

        public int[] CostItems { get; set; }

        public int[] CostNums { get; set; }

        public int[] Items { get; set; }

        public int[] Nums { get; set; }

        public int QueryInt(string field)
        {
            // Reads an int property by name through reflection, e.g. QueryInt("Rank"). An unknown
            // name gives a null property and throws, and a non-int property fails the cast.
            return (int)this.GetType().GetProperty(field).GetValue(this);
        }

        public bool IsNoLimit()
        {
            return this.Limit == 0;
        }

        public List<BonusInfo> GetBonusInfos()
        {
            // Items and Nums are paired by index into reward entries.
            return BonusInfoHelper.Create(this.Items, this.Nums);
        }
    }
}
