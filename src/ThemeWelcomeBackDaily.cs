/*
 * Daily login reward for return players: a day counts as logged in when it is today or was
 * recorded. Every day shares one reward list from config.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 回归每日登录奖：回归后每个登录过的日子一份
    public class ThemeWelcomeBackDaily : ThemeWelcomeBack
    {
        // 登录过的回归天数（第几天），由登录流程写入
        public List<int> LogInDays { get; set; } = new List<int>();

        public List<BonusInfo> GetWelcomeBackDailyBonusOneDay()
        {
            // The same list is returned whatever the day.
            return this.GetCategory().GetDaily().GetBonusInfos();
        }

        public static class LogInFlag
        {
            // 回归第day天是否登录过，今天在线就算
            public static bool Check(ThemeWelcomeBackDaily theme, int day)
            {
                // Outside the started state every day is false. Example: on day 3 with LogInDays
                // {1}, days 1 and 3 pass and day 2 fails.
                return theme.IsInStartupState() && (day == theme.GetDay() || theme.LogInDays.Contains(day));
            }
        }
    }
}
