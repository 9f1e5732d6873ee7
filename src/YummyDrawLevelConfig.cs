/*
 * Each row describes one Level of a Theme. It holds the two fixed per-roll payouts, the weighted
 * food table with its count ranges, and the level reward.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 美食大冒险每层：每骰必得Item1/Item2，食物格按FoodProps权重出食物，数量在[FoodLower, FoodUpper]；Items/Nums是层奖励
    public class YummyDrawLevelConfig : IConfig
    {
        public int Id { get; set; }

        public int Theme { get; set; }

        public int Level { get; set; }

        public int Item1 { get; set; }

        public int Num1 { get; set; }

        public int Item2 { get; set; }

        public int Num2 { get; set; }

        public int[] Foods { get; set; }

        public int[] FoodProps { get; set; }

        public int[] FoodLower { get; set; }

        public int[] FoodUpper { get; set; }

        public int[] Items { get; set; }

        public int[] Nums { get; set; }

        /// <summary>
        /// Converts only the level reward, so Item1/Num1, Item2/Num2 and the food arrays never
        /// appear in this list.
        /// </summary>
        public List<BonusInfo> GetBonusInfos()
        {
            return BonusInfoHelper.Create(this.Items, this.Nums);
        }
    }
}
