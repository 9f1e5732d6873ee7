/*
 * Splits a rank activity's window into stages from the current time. The last stage stops battles.
 */
using System;

namespace ETModel
{
    // 魔渊鏖战：活动期均分为三个战斗阶段和结束阶段
    public class Theme_VoidClashBattle : ThemeRankHandler
    {
        public Theme_VoidClashBattle(ThemesConfig config) : base(config)
        {
        }

        /// <summary>
        /// Example: StartTime 0, EndTime 300. Now 0 gives 1, now 150 gives 1 + 600/300 = 3, and now
        /// 225 gives 4, the over stage. Times after the end stay capped at 4.
        /// </summary>
        public override int Stage => (int)Math.Min(VoidClashBattleState.Over,
            1 + (DateMgr.Game.Now - this.Config.StartTime) * VoidClashBattleState.Over / (this.Config.EndTime - this.Config.StartTime));

        public bool IsBattle => !VoidClashBattleState.IsOver(this.Stage);
    }
}
