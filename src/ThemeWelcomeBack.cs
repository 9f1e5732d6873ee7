/*
 * Shared base for return activities. A theme counts as started once StartupTime is set while the
 * config window is open, and days are counted from that start.
 */
namespace ETModel
{
    // 回归活动：StartupTime是玩家回归那天的0点，由登录流程写入
    public class ThemeWelcomeBack : Theme
    {
        public long StartupTime { get; set; }

        public bool IsInStartupState()
        {
            // A zero StartupTime means the return was never recorded, so the activity is not in
            // its started state.
            return this.StartupTime > 0 && this.IsOpening();
        }

        public WelcomeBackConfigCategory GetCategory()
        {
            return WelcomeBackConfigCategory.Instance;
        }

        // 今天是回归第几天
        public int GetDay()
        {
            // Example: StartupTime is day D's start and today starts at D plus two days, giving
            // 2*DayTime/DayTime + 1 = 3. The return day itself is day 1.
            return (int)((DateMgr.Game.GetDayStartTime() - this.StartupTime) / DateMgr.DayTime) + 1;
        }
    }
}
