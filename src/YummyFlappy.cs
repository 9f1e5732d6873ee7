/*
 * Holds the flappy game's play state. RefreshDay zeroes JoinTimes and updates Day when the game's
 * day start changes, so call it before reading JoinTimes.
 */
namespace ETModel
{
    // 美食飞飞：每天限玩DailyTimes次，每局一个种子
    public class YummyFlappy : Theme
    {
        public const int DailyTimes = 3;

        public int JoinTimesAll { get; set; }

        public long Seed { get; set; }

        // JoinTimes所属的日子
        public long Day { get; set; }

        public void RefreshDay()
        {
            long day = DateMgr.Game.GetDayStartTime();
            if (this.Day != day)
            {
                this.Day = day;
                this.JoinTimes = 0;
            }
        }
    }
}
