/*
 * Stores a role's VoidClashBattle progress and answers what the hotfix code asks of it. Base
 * indexes 1 to 3 select the NewLevel/NewScore pair that GetVoidClashNewLevel reads and AddNewLevel
 * changes. Other indexes read as (0, 0) and change nothing. The shop check and AddProgress share
 * ShopProgress, but the check records nothing, so a purchase has to call AddProgress itself. Task
 * progress for ids 108 and 109 is the larger of the stored best and the current sums.
 */
using System.Collections.Generic;
using ETHotfix;

namespace ETModel
{
    // 魔渊鏖战：三个基地各有等级(x100，从1级起)和积分；每阶段三个首领，共9个首领位
    public class VoidClashBattle : Theme
    {
        public const int BaseIndex_Chisel = 1;
        public const int BaseIndex_Tower = 2;
        public const int BaseIndex_Advent = 3;

        /// <summary>
        /// Stored as level * 100, so 100 is level 1 and a win adds 100.
        /// </summary>
        public int NewLevel1 { get; set; } = 100;
        public int NewLevel2 { get; set; } = 100;
        public int NewLevel3 { get; set; } = 100;

        public int NewScore1 { get; set; }
        public int NewScore2 { get; set; }
        public int NewScore3 { get; set; }

        /// <summary>
        /// MaxScore and MaxLevel only raise the values read through GetTaskProgValue and the rank
        /// entry. Nothing here writes them.
        /// </summary>
        public int MaxScore { get; set; }

        public int MaxLevel { get; set; }

        // 连胜次数
        public int WinStreak { get; set; }

        // 首领位的推荐等级（失败后降低）、未降低前的推荐等级和失败次数
        public int[] Recommend { get; set; } = new int[9];
        public int[] RecommendEx { get; set; } = new int[9];
        public int[] Failure { get; set; } = new int[9];

        // 商品编号 => 已买次数
        public Dictionary<int, int> ShopProgress { get; set; } = new Dictionary<int, int>();

        public VoidClashShopConfigCategory GetCategory()
        {
            return VoidClashShopConfigCategory.Instance;
        }

        public VoidClashTaskConfigCategory GetTaskCategory()
        {
            return VoidClashTaskConfigCategory.Instance;
        }

        // 基地要打的首领等级和基地积分
        public (int index, int score) GetVoidClashNewLevel(int baseIndex)
        {
            switch (baseIndex)
            {
                case BaseIndex_Chisel:
                    // Integer division drops the remainder, so a stored 250 reads as level 2.
                    return (this.NewLevel1 / 100, this.NewScore1);
                case BaseIndex_Tower:
                    return (this.NewLevel2 / 100, this.NewScore2);
                case BaseIndex_Advent:
                    return (this.NewLevel3 / 100, this.NewScore3);
            }
            return (0, 0);
        }

        public void AddNewLevel(int baseIndex, int level, int score)
        {
            switch (baseIndex)
            {
                case BaseIndex_Chisel:
                    this.NewLevel1 += level;
                    this.NewScore1 += score;
                    break;
                case BaseIndex_Tower:
                    this.NewLevel2 += level;
                    this.NewScore2 += score;
                    break;
                case BaseIndex_Advent:
                    this.NewLevel3 += level;
                    this.NewScore3 += score;
                    break;
            }
        }

        public string VoidClashCheckShop(Role role, int no, int num, int alreadyBuyTime)
        {
            VoidClashShopConfig config = this.GetCategory().Get(no);
            if (config == null || num < 1)
            {
                return PublicError.Data_Error;
            }
            // 排名商品：alreadyBuyTime是结束后的排名
            if (config.BuyLimet == 1 && (alreadyBuyTime < 1 || alreadyBuyTime > config.Rank))
            {
                return MessageCode.Unlock_Function;
            }
            // Items without a limit skip this test. Otherwise the already bought count plus num
            // must not exceed Limit.
            if (!config.IsNoLimit() && this.ShopProgress.GetValue(no) + num > config.Limit)
            {
                return MessageCode.Activity_Shopout;
            }
            for (int i = 0; i < config.CostItems.Length; i++)
            {
                // The long product keeps the cost comparison from overflowing for large num.
                if (role.GetItemNum(config.CostItems[i]) < (long)config.CostNums[i] * num)
                {
                    return MessageCode.NotEnough_Item;
                }
            }
            return null;
        }

        public void AddProgress(int no, int num)
        {
            this.ShopProgress[no] = this.ShopProgress.GetValue(no) + num;
        }

        /// <summary>
        /// Task reward flags use the theme's general bonus flags, keyed by task number.
        /// </summary>
        public bool IsTaskBonused(int taskNo)
        {
            return this.IsBonused(taskNo);
        }

        public void SetTaskBonused(int taskNo, bool value)
        {
            this.SetBonused(taskNo, value);
        }

        // 108：最高总积分；109：最高的三个基地等级和(x100)
        public int GetTaskProgValue(int taskId)
        {
            switch (taskId)
            {
                case 108:
                    // With MaxScore 500 and current scores 200 + 150 + 100 = 450, progress is 500.
                    return System.Math.Max(this.MaxScore, this.NewScore1 + this.NewScore2 + this.NewScore3);
                case 109:
                    // The levels keep the x100 scale: bases at levels 3, 2 and 1 sum to 600.
                    return System.Math.Max(this.MaxLevel, this.NewLevel1 + this.NewLevel2 + this.NewLevel3);
            }
            // Any other task id has no progress and reads as 0.
            return 0;
        }

        public int GetVoidClashTaskCond(VoidClashTaskConfig item)
        {
            return item.Cond;
        }
    }
}
