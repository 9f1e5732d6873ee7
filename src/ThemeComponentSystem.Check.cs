/*
 * Holds the pre-checks for activity commands, plus ranking and the settlement of a VoidClashBattle
 * fight. Each check returns null when the request may go on, or an error code string otherwise.
 * Every check tests first whether the activity is open, so a closed one reports Activity_Over
 * whatever the other input is. Two checks change state: the Valentine verify check may start a
 * round, and the flappy check calls RefreshDay. VoidClashBattleOver updates the base,
 * recommendation and streak data, writes the rank entry, and then awaits the zone report before
 * returning the scores.
 */
using ETModel;
using System;

namespace ETHotfix
{
    // 活动命令的校验、排行和魔渊鏖战结算
    public static partial class ThemeComponentSystem
    {
        // 活动排行榜的类型，榜按活动id和开始时间分
        private const int RankType_Theme = 1997;

        /// <summary>
        /// When no round is running, this starts one through TryStart and replaces the client's
        /// questionIndex with the theme's own. A question that is finished or beyond the pool's
        /// maximum index is rejected.
        /// </summary>
        private static string CheckValentineQuestionVerify(ThemeComponent self, Role role, ValentineQuestion theme, int questionIndex)
        {
            if (theme == null || !theme.IsOpening())
            {
                return ActivityError.Activity_Over;
            }
            // 没在答题时开始新一轮
            if (!theme.Running)
            {
                if (!theme.TryStart())
                {
                    return ActivityError.Activity_Times;
                }
                // Only the local copy changes. The caller still holds the index it passed in.
                questionIndex = theme.QuestionIndex;
            }
            if (theme.IsQuestionFinish(questionIndex) || questionIndex > ThemeQuestionPoolConfigCategory.Instance.GetMaxIndex(theme.ID))
            {
                return PublicError.Data_Error;
            }
            return null;
        }

        private static string CheckValentineQuestionBalance(ThemeComponent self, Role role, ValentineQuestion theme)
        {
            if (theme == null || !theme.IsOpening())
            {
                return ActivityError.Activity_Over;
            }
            if (!theme.Running)
            {
                return PublicError.Data_Error;
            }
            return null;
        }

        private static string CheckValentineQuestionBuy(ThemeComponent self, Role role, ValentineQuestion theme, int num)
        {
            if (theme == null || !theme.IsOpening())
            {
                return ActivityError.Activity_Over;
            }
            if (num <= 0)
            {
                return PublicError.Data_Error;
            }
            // The first test keeps num * 50 within int: num 42949673 exceeds int.MaxValue / 50
            // (42949672) and is rejected before multiplying. Each unit costs 50 diamonds.
            if (num > int.MaxValue / 50 || !role.CheckDiamond(num * 50))
            {
                return MessageCode.NotEnough_Diamond;
            }
            return null;
        }

        private static string CheckYummyDraw(ThemeComponent self, Role role, YummyDraw theme, int times)
        {
            if (!theme.IsOpening())
            {
                return ActivityError.Activity_Over;
            }
            if (times <= 0)
            {
                return PublicError.Data_Error;
            }
            // One item of the activity's configured kind is needed per draw, so 5 draws need at
            // least 5.
            if (role.GetItemNum(theme.GetConfig().GetItem()) < times)
            {
                return MessageCode.NotEnough_Item;
            }
            return null;
        }

        private static string CheckYummyFlappyStart(ThemeComponent self, Role role, YummyFlappy theme)
        {
            if (theme == null || !theme.IsOpening())
            {
                return ActivityError.Activity_Over;
            }
            // RefreshDay runs before the limit test, so JoinTimes is compared as RefreshDay leaves
            // it.
            theme.RefreshDay();
            if (theme.JoinTimes >= YummyFlappy.DailyTimes)
            {
                return ActivityError.Activity_Times;
            }
            return null;
        }

        private static void TryInsertRank(ThemeComponent self, Role role, Theme theme, int value)
        {
            // The rank is keyed by the fixed rank type, the theme id and the theme start time, so
            // each run of an activity has its own board.
            Api.Rank.Insert(RankType_Theme, theme.ID, role.Guid, theme.StartTime, value);
        }

        // 活动在服务器上的状态，不是排行活动时为null
        public static ThemeRankHandler GetRankHandler(this ThemeComponent self, int themeId)
        {
            // A new handler is built on each call. Only configs of type VoidClashBattle get one,
            // and an unknown id yields a null config and so a null handler.
            ThemesConfig config = ThemesConfigCategory.Instance.Get(themeId);
            if (config?.Type == nameof(VoidClashBattle))
            {
                return new Theme_VoidClashBattle(config);
            }
            return null;
        }

        // 魔渊鏖战结算：赢了基地升1级；输了首领位失败次数加1、推荐等级降低。返回本场积分、总积分和连胜
        public static async ETTask<(int ns, int s, int w)> VoidClashBattleOver(this ThemeComponent self, bool isWin, Role role, VoidClashBattle theme,
            int baseIndex, long rankDate, int themeId, DData logDb, int bossIndex)
        {
            // bossIndex is 1-based. Slot 0 to 8 indexes the nine-slot arrays, so a bossIndex of 0
            // or above 9 throws IndexOutOfRangeException.
            int slot = bossIndex - 1;
            int ns = logDb.QueryInt("score");
            // The level is read after AddNewLevel, so a win counts its +100. A base at 300 that
            // wins goes to 400, and both recommendations become 4 * 100 = 400.
            theme.AddNewLevel(baseIndex, isWin ? 100 : 0, ns);
            int level = theme.GetVoidClashNewLevel(baseIndex).index * 100;
            if (isWin)
            {
                ++theme.WinStreak;
                theme.Recommend[slot] = level;
                theme.RecommendEx[slot] = level;
            }
            else
            {
                theme.WinStreak = 0;
                ++theme.Failure[slot];
                // A loss leaves the base level unchanged and lowers the recommendation by 100 per
                // failure, never below 100. At base 300 the first loss gives 200, the second 100
                // and the third max(100, 0) = 100.
                theme.Recommend[slot] = Math.Max(100, level - theme.Failure[slot] * 100);
            }

            int s = theme.NewScore1 + theme.NewScore2 + theme.NewScore3;
            // The ranked value is the larger of the stored MaxScore and the current total.
            // MaxScore itself is not updated here.
            Api.Rank.Insert(RankType_Theme, themeId, role.Guid, rankDate, Math.Max(theme.MaxScore, s));
            await Api.Zone.SendZone(theme.StartTime, (ushort)MsgId_ActivityServer.VOIDCLASH_REPORT_SCORE, new DData("guid", role.Guid, "id", themeId,
                "s1", theme.NewScore1, "s2", theme.NewScore2, "s3", theme.NewScore3, "s", s));
            // ns is this fight's score from logDb. s is the three base scores summed after it was
            // added.
            return (ns, s, theme.WinStreak);
        }
    }
}
