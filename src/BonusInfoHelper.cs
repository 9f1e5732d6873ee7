/*
 * Zips parallel item and count columns into rewards by position; items sets the length, so nums
 * must be at least as long.
 */
using System.Collections.Generic;

namespace ETModel
{
    public static class BonusInfoHelper
    {
        // 配置里的物品和数量两列转成奖励
        public static List<BonusInfo> Create(int[] items, int[] nums)
        {
            List<BonusInfo> infos = new List<BonusInfo>();
            for (int i = 0; i < items.Length; i++)
            {
                infos.Add(new BonusInfo(items[i], nums[i]));
            }
            return infos;
        }
    }
}
