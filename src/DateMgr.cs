/*
 * Gives the current Unix time in whole seconds through the shared Game instance, and the start of
 * the current UTC day by cutting that time down to a multiple of 86400.
 */
using System;

namespace ETModel
{
    /// <summary>
    /// 游戏时间，单位秒
    /// </summary>
    public class DateMgr
    {
        public const int DayTime = 24 * 60 * 60;

        public static DateMgr Game { get; } = new DateMgr();

        public int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public long GetDayStartTime()
        {
            int now = this.Now;
            return now - now % DayTime;
        }
    }
}
