/*
 * Checks whether a return sign-in reward for a given day may be claimed, returning an error code
 * or null. It reads that day's config from WelcomeBackConfigCategory.
 */
using ETHotfix;

namespace ETModel
{
    // 回归签到：回归第n天起可领第n天的奖
    public class ThemeWelcomeBackSign : ThemeWelcomeBack
    {
        public string CheckSignReward(int day)
        {
            // Checks run in order: activity closed, then day out of range, then already claimed.
            if (!this.IsInStartupState())
            {
                return ActivityError.Activity_Over;
            }
            // Example: on return day 3, days 1 to 3 pass and day 4 fails.
            if (day < 1 || day > this.GetDay())
            {
                return PublicError.Data_Error;
            }
            // With no config for the day, the claimed check is skipped and null is returned.
            WelcomeBackConfig config = this.GetConfig(day);
            if (config != null && this.IsBonused(config.Id))
            {
                return ActivityError.Activity_Bonused;
            }
            return null;
        }

        public WelcomeBackConfig GetConfig(int day)
        {
            return this.GetCategory().GetSign(day);
        }
    }
}
