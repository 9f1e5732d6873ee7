/*
 * Drives each theme activity only through dispatcher commands, then checks replies, player items
 * and the live theme objects. xUnit builds a new class instance per test, so the field initializer
 * reloads the save each time and no state leaks between tests.
 */
using System.Collections.Generic;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
    public class ThemeTests
    {
        private readonly Player player = TestPlayer.Load();

        /// <summary>
        /// Single quotes become double quotes so JSON can be written inline, which means a payload
        /// can't carry a literal apostrophe.
        /// </summary>
        private DData Run(string command, string json = "{}") => TestPlayer.Run(this.player, command, json.Replace('\'', '"'));

        /// <summary>
        /// The tests treat a null err as success.
        /// </summary>
        private string Err(string command, string json) => this.Run(command, json).QueryString("err");

        /// <summary>
        /// The tests rely on this being the same object the commands change, reading it after later
        /// runs and writing fields to set up cases.
        /// </summary>
        private T Theme<T>(int id) where T : Theme, new() => this.player.Role.GetTheme<T>(id);

        [Fact]
        public void ValentineVerifyScoresAndContinuesUntilAWrongAnswerAfterTen()
        {
            // An answer of 0 still keeps the round going and scores 5.
            Assert.True(this.Run("CMD_VALENTINE_QUESTION_VERIFY", "{'id':5001,'p1':0}").QueryBoolean("continue"));
            var theme = this.Theme<ValentineQuestion>(5001);
            Assert.Equal(5, theme.Score);
            // The correct option is found by locating the configured answer in the shuffled
            // RandomList; p1 is one-based, hence index + 1. A right answer lifts the score from 5
            // to 20.
            int answer = ThemeQuestionPoolConfigCategory.Instance.GetConfig(5001, theme.GetQuestionValue(theme.QuestionIndex)).Answer;
            Assert.True(this.Run("CMD_VALENTINE_QUESTION_VERIFY", $"{{'id':5001,'p1':{theme.RandomList.IndexOf(answer) + 1}}}").QueryBoolean("p1"));
            Assert.Equal(20, theme.Score);

            // Past ten questions a wrong answer ends the round and pays the whole score, 20, as
            // item 3001; after that, verify is refused with Activity_Times.
            theme.QuestionIndex = 11;
            DData end = this.Run("CMD_VALENTINE_QUESTION_VERIFY", "{'id':5001,'p1':0}");
            Assert.Equal(20, end.QueryData("bonus").QueryInt("3001"));
            Assert.Equal("Activity_Times", this.Err("CMD_VALENTINE_QUESTION_VERIFY", "{'id':5001,'p1':1}"));
        }

        [Fact]
        public void ValentineBalancePaysTheScoreOnce()
        {
            // Balance needs a score to pay. After one verify it pays 5, and a second call is
            // refused because the score is spent.
            Assert.Equal("Data_Error", this.Err("CMD_VALENTINE_QUESTION_BALANCE", "{'id':5001}"));
            this.Run("CMD_VALENTINE_QUESTION_VERIFY", "{'id':5001,'p1':0}");
            Assert.Equal(5, this.Run("CMD_VALENTINE_QUESTION_BALANCE", "{'id':5001}").QueryData("bonus").QueryInt("3001"));
            Assert.Equal("Data_Error", this.Err("CMD_VALENTINE_QUESTION_BALANCE", "{'id':5001}"));
            Assert.Equal("Activity_Over", this.Err("CMD_VALENTINE_QUESTION_BALANCE", "{'id':9}"));
        }

        [Fact]
        public void ValentineBuyTimesCostsFiftyDiamondsEach()
        {
            // Eleven at fifty each is 550 diamonds, more than the save holds; two cost 100 and
            // leave 400.
            Assert.Equal("NotEnough_Diamond", this.Err("CMD_VALENTINE_QUESTION_BUY_TIMES", "{'id':5001,'num':11}"));
            // 42949673 × 50 = 2,147,483,650, just past int.MaxValue, so the command must refuse
            // rather than accept a wrapped cost.
            Assert.Equal("NotEnough_Diamond", this.Err("CMD_VALENTINE_QUESTION_BUY_TIMES", "{'id':5001,'num':42949673}"));
            Assert.Null(this.Err("CMD_VALENTINE_QUESTION_BUY_TIMES", "{'id':5001,'num':2}"));
            Assert.Equal(400, this.player.Role.Diamond);
            Assert.Equal(2, this.Theme<ValentineQuestion>(5001).BuyTimes);
        }

        [Fact]
        public void VoidClashStartJumpAndOverLevelTheBaseUp()
        {
            // The jump's chapter is derived from the rank handler's stage as 377000 + stage ×
            // 3000, so stage 2 gives 383000.
            int stage = SingleComponent<ThemeComponent>.Instance.GetRankHandler(5002).Stage;
            long seed = this.Run("CMD_VOIDCLASH_START_BATTLE", "{'id':5002,'index':1}").QueryLong("seed");
            // Only the seed returned by the start command is accepted.
            Assert.Equal("Battle_NotMatch", this.Err("CMD_VOIDCLASH_BATTLE_JUMP", "{'id':5002,'seed':1}"));
            DData jump = this.Run("CMD_VOIDCLASH_BATTLE_JUMP", $"{{'id':5002,'seed':{seed},'chapter':{377000 + stage * 3000},'lv':1}}");
            Assert.True(jump.QueryBoolean("iswin"));
            // With isJump the jump's score is taken as ns, and the level becomes 200.
            DData over = this.Run("CMD_VOIDCLASH_BATTLE_OVER", "{'id':5002,'index':1,'isJump':true}");
            Assert.Equal(jump.QueryInt("score"), over.QueryInt("ns"));
            var theme = this.Theme<VoidClashBattle>(5002);
            Assert.Equal(200, theme.NewLevel1);

            // 客户端打完上报：按种子复算
            this.Run("CMD_VOIDCLASH_START_BATTLE", "{'id':5002,'index':1}");
            // Without isJump the server recomputes the fight from the stored seed.
            DData over2 = this.Run("CMD_VOIDCLASH_BATTLE_OVER", "{'id':5002,'index':1}");
            Assert.Equal(theme.NewScore1, over2.QueryInt("s"));
            // 回传开战时的阵容供校验
            Assert.Same(this.player.GetTeam(TeamType.VoidClashBoss_Chisel), over2.Query<Team>("team"));
            Assert.Equal(BattleMgr.FVersion, over2.QueryInt("sver"));
            // A save/load round trip keeps both starts in JoinTimes.
            Assert.Equal(2, Player.Load(this.player.Save()).Role.GetTheme<VoidClashBattle>(5002).JoinTimes);
            // Each start allows one over; with nothing pending the over is refused.
            Assert.Equal("Battle_NotMatch", this.Err("CMD_VOIDCLASH_BATTLE_OVER", "{'id':5002,'index':1}"));
            Assert.Equal("Activity_Over", this.Err("CMD_VOIDCLASH_START_BATTLE", "{'id':5009,'index':1}"));
        }

        [Fact]
        public void VoidClashAutoFightsAndScoresAreLookedUpAndReset()
        {
            DData auto = this.Run("CMD_VOIDCLASH_LOOK_AUTO", "{'id':5002,'index':2}");
            // Auto-fight decides the win by comparing power with bossPower and leaves no battle
            // pending.
            Assert.Equal(auto.QueryLong("power") >= auto.QueryLong("bossPower"), auto.QueryBoolean("iswin"));
            Assert.Empty(this.player.Battles);
            var theme = this.Theme<VoidClashBattle>(5002);
            DData score = this.Run("CMD_VOIDCLASH_LOOK_SCORE", "{'id':5002}");
            Assert.Equal(theme.NewScore2, score.QueryInt("s2"));

            int level = theme.NewLevel2;
            // Resetting slot 2 returns its level to 100 and its score to 0, and records MaxLevel
            // as the old level + 200 and MaxScore as the old s2.
            Assert.Null(this.Err("CMD_VOIDCLASH_LOOK_RESET", "{'id':5002,'i':2}"));
            Assert.Equal(100, theme.NewLevel2);
            Assert.Equal(0, theme.NewScore2);
            Assert.Equal(level + 200, theme.MaxLevel);
            Assert.Equal(score.QueryInt("s2"), theme.MaxScore);
        }

        [Fact]
        public void VoidClashShopKeepsLimitsAndRankItems()
        {
            // Buying two of entry 2 spends item 3003 down to 60 and gives two of item 3005. That
            // uses up the entry's limit, so one more is refused with Activity_Shopout.
            Assert.Null(this.Err("CMD_VOIDCLASH_SHOP", "{'id':5002,'no':2,'num':2}"));
            Assert.Equal(60, this.player.GetItemNum(3003));
            Assert.Equal(2, this.player.GetItemNum(3005));
            Assert.Equal("Activity_Shopout", this.Err("CMD_VOIDCLASH_SHOP", "{'id':5002,'no':2,'num':1}"));
            Assert.Equal("NotEnough_Item", this.Err("CMD_VOIDCLASH_SHOP", "{'id':5002,'no':1,'num':7}"));
            // A huge count must still be refused even if its total cost would overflow.
            Assert.Equal("NotEnough_Item", this.Err("CMD_VOIDCLASH_SHOP", "{'id':5002,'no':1,'num':429496730}"));
            // Theme 5009's entry is gated on ranking: it reports Unlock_Function until the player
            // has a rank record there.
            Assert.Equal("Unlock_Function", this.Err("CMD_VOIDCLASH_SHOP", "{'id':5009,'no':3,'num':1}"));
            Api.Rank.Insert(1997, 5009, this.player.Guid, 1577836800, 10);
            Assert.Null(this.Err("CMD_VOIDCLASH_SHOP", "{'id':5009,'no':3,'num':1}"));
            Assert.Equal(1, this.player.GetItemNum(3006));
        }

        [Fact]
        public void VoidClashTasksPayWhatIsReachedOnce()
        {
            var theme = this.Theme<VoidClashBattle>(5002);
            // Once both score and level targets are met, one claim pays every reached task, items
            // 3007 and 3008. A later claim for task 3 is refused as already paid.
            theme.NewScore1 = 150;
            theme.NewLevel1 = 200;
            Assert.Null(this.Err("CMD_VOIDCLASH_REWORE", "{'id':5002,'no':1}"));
            Assert.Equal(1, this.player.GetItemNum(3007));
            Assert.Equal(1, this.player.GetItemNum(3008));
            Assert.Equal("Activity_Bonused", this.Err("CMD_VOIDCLASH_REWORE", "{'id':5002,'no':3}"));
        }

        [Fact]
        public void WelcomeBackFirstRewardPaysOnce()
        {
            // 签到不导出奖励，下一条命令的回复里没有它
            this.Run("CMD_WELCOMEBACK_SIGN_REWARD", "{'id':5004,'day':1}");
            // The first reward is paid once; a repeat returns an empty reply rather than an error.
            Assert.Equal("{\"bonus\":{\"3010\":100}}", this.Run("CMD_WELCOMEBACK_FIRST_REWARD").ToString());
            Assert.Equal(0, this.Run("CMD_WELCOMEBACK_FIRST_REWARD").Count);
        }

        [Fact]
        public void WelcomeBackSignPaysAReachedDayOnce()
        {
            // Day 2 pays 20 of item 3011. A repeat and an out-of-range day both give Data_Error.
            Assert.Null(this.Err("CMD_WELCOMEBACK_SIGN_REWARD", "{'id':5004,'day':2}"));
            Assert.Equal(20, this.player.GetItemNum(3011));
            Assert.Equal("Data_Error", this.Err("CMD_WELCOMEBACK_SIGN_REWARD", "{'id':5004,'day':2}"));
            Assert.Equal("Data_Error", this.Err("CMD_WELCOMEBACK_SIGN_REWARD", "{'id':5004,'day':9999}"));
        }

        [Fact]
        public void WelcomeBackDailyPaysEachLoggedInDayOnce()
        {
            // 存档里登录过第1、2天，加上今天
            this.Run("CMD_WELCOMEBACK_DAILY_REWARD", "{'id':5005}");
            // The repeat call pays nothing more, leaving 15 for the three days.
            this.Run("CMD_WELCOMEBACK_DAILY_REWARD", "{'id':5005}");
            Assert.Equal(15, this.player.GetItemNum(3012));
        }

        [Fact]
        public void YummyDrawMovesOnTheBoardAndLevelsUpAtTheLap()
        {
            // One throw spends a single die (item 3002), moves the board position to the face and
            // marks that face used.
            DData draw = this.Run("CMD_YUMMY_DRAW", "{'id':5006,'times':1}");
            var theme = this.Theme<YummyDraw>(5006);
            int face = draw.Query<List<int>>("d")[0];
            Assert.Equal(face, theme.ProgValue2);
            Assert.True(theme.IsDiced(face));
            Assert.Equal(9, this.player.GetItemNum(3002));
            Assert.Equal(1, draw.QueryData("rewards").QueryInt("3020"));

            // 终点前一格只有1点能走：走完一圈升层
            theme.ProgValue2 = 7;
            // Clearing used faces makes the 1 available, so the lap can complete.
            theme.ResetDiced();
            this.Run("CMD_YUMMY_DRAW", "{'id':5006,'times':1}");
            // Finishing the lap raises Level to 2, wraps the position to 0 and pays item 3053.
            Assert.Equal(2, theme.Level);
            Assert.Equal(0, theme.ProgValue2);
            Assert.Equal(1, this.player.GetItemNum(3053));

            // 连掷40次：剩下的面都走不下时骰子重置，不会掷出0点，棋盘一圈圈走下去
            this.player.Role.Items[3002] = 40;
            int laps = 0;
            for (int i = 0; i < 40; i++)
            {
                int before = theme.ProgValue2;
                Assert.NotEqual(0, this.Run("CMD_YUMMY_DRAW", "{'id':5006,'times':1}").Query<List<int>>("d")[0]);
                // A drop in position means a lap was completed; 40 throws must give at least four.
                laps += theme.ProgValue2 < before ? 1 : 0;
            }
            Assert.True(laps >= 4);

            // 连掷在终点停下时只扣掷出的骰子
            for (int i = 0; i < 20; i++)
            {
                // Dice are random, so the stop-at-finish case from square 4 is repeated 20 times
                // to exercise it.
                theme.ProgValue = theme.ProgValue2 = 4;
                theme.ResetDiced();
                this.player.Role.Items[3002] = 3;
                int thrown = this.Run("CMD_YUMMY_DRAW", "{'id':5006,'times':3}").Query<List<int>>("d").Count;
                Assert.Equal(3 - thrown, this.player.GetItemNum(3002));
            }

            // An ended theme and an empty dice stock are each refused.
            Assert.Equal("Activity_Over", this.Err("CMD_YUMMY_DRAW", "{'id':5008,'times':3}"));
            this.player.Role.Items[3002] = 0;
            Assert.Equal("NotEnough_Item", this.Err("CMD_YUMMY_DRAW", "{'id':5006,'times':1}"));
        }

        [Fact]
        public void YummyFlappyStartsThreeTimesADay()
        {
            for (int i = 0; i < 3; i++)
            {
                // Three starts are allowed; the fourth is refused, and JoinTimesAll counts all
                // three.
                Assert.Null(this.Err("CMD_YUMMY_FLAPPY_START", "{'id':5007}"));
            }
            Assert.Equal("Activity_Times", this.Err("CMD_YUMMY_FLAPPY_START", "{'id':5007}"));
            Assert.Equal(3, this.Theme<YummyFlappy>(5007).JoinTimesAll);
        }
    }
}
