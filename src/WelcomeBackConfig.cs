/*
 * Each row is one comeback reward: Type picks the reward kind, and only the sign-in lookup in
 * WelcomeBackConfigCategory reads Day.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 回归活动奖励：Type 1首登礼，2第Day天签到奖，3每日登录奖
    public class WelcomeBackConfig : IConfig
    {
        public int Id { get; set; }

        public int Type { get; set; }

        public int Day { get; set; }

        public int[] Items { get; set; }

        public int[] Nums { get; set; }

        public List<BonusInfo> GetBonusInfos()
        {
            return BonusInfoHelper.Create(this.Items, this.Nums);
        }
    }
}
