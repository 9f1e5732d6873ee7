/*
 * Server-side command handlers, written as extension methods on ThemeComponent, for several
 * activity themes: a timed quiz, a three-base boss challenge with a shop and task rewards, a set
 * of returning-player login rewards, a dice board and a flappy run start. A handler reads ids and
 * parameters from the request DData and fetches the role's theme instance. It then usually
 * validates that instance, changes theme counters, and grants or charges items on the role. It
 * returns either a DData response or a common error. The boss battle uses a seed handshake: start
 * registers a battle with a fresh seed, jump and over must match that seed, and over or auto
 * settle through VoidClashBattleOver and remove the battle record. The shop, over and auto
 * handlers re-read or re-check theme state after awaiting and before changing it.
 */
using ETModel;
using System;
using System.Collections.Generic;

namespace ETHotfix
{
    public static partial class ThemeComponentSystem
    {
        /// <summary>
        /// Answers the current quiz question. After the checker passes, the question at
        /// QuestionIndex is marked finished, the chosen position p1 is compared with the configured
        /// answer, score is added, and the response says whether to continue or to settle.
        /// QuestionIndex is advanced as the very last step, so every answered call moves on to the
        /// next question.
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_VERIFY(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int index = args.QueryInt("p1");
            var theme = role.GetTheme<ValentineQuestion>(id);
            var errInfo = CheckValentineQuestionVerify(self, role, theme, theme.QuestionIndex);
            if (errInfo != null)
            {
                return ResponseUtil.CommonError(errInfo);
            }

            // The pool config is looked up by the question value stored for the current index, not
            // by the index itself.
            int qValue = theme.GetQuestionValue(theme.QuestionIndex);
            var config = ThemeQuestionPoolConfigCategory.Instance.GetConfig(theme.ID, qValue);
            theme.SetQuestionFinish(theme.QuestionIndex);
            // p1 is a position in the shuffled option list; it wins when the option at that
            // position equals the configured answer.
            bool iswin = theme.GetRandomList(index) == config.Answer;
            // Finds which position, 1 to 4, holds the correct answer so the client can show it as
            // p2; it stays 0 if no position matches.
            int nsIndex = 0;
            for (int i = 1; i <= 4; i++)
            {
                if (theme.GetRandomList(i) == config.Answer)
                {
                    nsIndex = i;
                    break;
                }
            }

            if (iswin)
            {
                //最多15分。回答时间>10秒没有分数，外加5分
                int now = DateMgr.Game.Now;
                // passSec is the seconds used out of 10. With OverTime 7 seconds away, passSec =
                // 10 - 7 = 3, so a correct answer within the first 10 questions earns 15 - 3 = 12.
                // More than 10 seconds left gives a negative value, which the next line clamps to
                // 0.
                int passSec = (10 - ((int)theme.OverTime - now));
                passSec = Math.Max(0, passSec);
                // Past question 10, a correct answer is worth a flat 5 regardless of time.
                int gainScore = theme.QuestionIndex > 10 ? 5 : 15 - passSec;
                // Score, DailyScore and TotalScore move together in both scoring branches, so one
                // gain counts toward the round, the day and the overall total.
                theme.Score += gainScore;
                theme.DailyScore += gainScore;
                theme.TotalScore += gainScore;
            }
            else if (!iswin && theme.QuestionIndex <= 10)
            {
                //没有分数，在有分数回答中错误，则外加5分
                int gainScore = 5;
                theme.Score += gainScore;
                theme.DailyScore += gainScore;
                theme.TotalScore += gainScore;
            }

            DData sync = new DData();
            // A wrong answer after question 10 cannot continue and falls through to TryBalance.
            // Continuing is also refused when TryContinue rejects the index against the pool's max
            // index, and then the round settles.
            if ((iswin || theme.QuestionIndex <= 10)
                && theme.TryContinue(theme.QuestionIndex, ThemeQuestionPoolConfigCategory.Instance.GetMaxIndex(theme.ID)))
            {
                sync.Set("continue", true);
            }
            else if (theme.TryBalance())
            {
                sync.Set("finish", true);
                // The bonus export is attached only when the round settles in this call.
                sync.Set("bonus", role.ExportBonus());
            }
            sync.Set("p1", iswin);
            sync.Set("p2", nsIndex);
            // Incremented after TryContinue or TryBalance ran on the old index and after the
            // response was built.
            theme.QuestionIndex++;
            return sync;
        }

        /// <summary>
        /// Lets the client settle the quiz round directly. When TryBalance returns false, the
        /// response is an empty DData with no finish flag, not an error.
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_BALANCE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<ValentineQuestion>(id);
            var errInfo = CheckValentineQuestionBalance(self, role, theme);
            if (errInfo != null)
            {
                return ResponseUtil.CommonError(errInfo);
            }

            DData sync = new DData();
            if (theme.TryBalance())
            {
                sync.Set("finish", true);
                sync.Set("bonus", role.ExportBonus());
            }
            return sync;
        }
        
        /// <summary>
        /// Buys extra quiz attempts at a flat 50 diamonds each, so num 3 costs 150. The checker
        /// receives num and runs before any diamonds are spent. BuyTimes is raised only after the
        /// charge call.
        /// </summary>
        public static async ETTask<DData> CMD_VALENTINE_QUESTION_BUY_TIMES(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int num = args.QueryInt("num");
            var theme = role.GetTheme<ValentineQuestion>(id);
            string errInfo = CheckValentineQuestionBuy(self, role, theme, num);
            if (errInfo != null)
            {
                return ResponseUtil.CommonError(errInfo);
            }
            var config = theme.GetConfig();
            int cost = num * 50;
            role.UseDiamond(cost, config.Name);
            theme.BuyTimes += num;
            return ResponseUtil.Success;
        }

        /// <summary>
        /// Opens a boss battle for one base. It requires an opening theme, a rank handler, and a
        /// handler in its battle phase. It then registers a battle under a new seed and returns
        /// that seed, which the jump and over handlers later compare against.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_START_BATTLE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var logic = handler as Theme_VoidClashBattle;
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            int index = args.QueryInt("index");
            //生成战斗种子
            long seed = IdGenerater.GenerateId();
            DData response = new DData("seed", seed);
            TeamType type = TeamType.VoidClashBoss_Chisel;
            // An index that matches no base constant keeps the default Chisel team type.
            switch (index)
            {
                case VoidClashBattle.BaseIndex_Chisel:
                    type = TeamType.VoidClashBoss_Chisel;
                    break;
                case VoidClashBattle.BaseIndex_Tower:
                    type = TeamType.VoidClashBoss_Tower;
                    break;
                case VoidClashBattle.BaseIndex_Advent:
                    type = TeamType.VoidClashBoss_Advent;
                    break;
            }
            role.Player.AddBattle(BattleType.VoidClash, seed, type, true, null);
            return response;
        }

        /// <summary>
        /// Fast-forwards a started boss battle. The client's seed must equal the one stored by the
        /// start handler, so a jump without a matching start is rejected with Battle_NotMatch.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_BATTLE_JUMP(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var logic = handler as Theme_VoidClashBattle;
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            long seed = args.QueryLong("seed");
            var battleType = BattleType.VoidClash;
            if (seed != role.Player.GetBattleSeed(battleType))
            {
                return ResponseUtil.CommonError(BattleError.Battle_NotMatch);
            }
            var response = new DData();
            // StartJumpBattle writes its result into response; a non-null return is an error
            // response that is passed back unchanged.
            var ret = await BattleHelper.StartJumpBattle(battleType, role.Player, args, response);
            if (ret != null)
            {
                return ret;
            }
            return response;
        }

        /// <summary>
        /// Settles a boss battle. A jumped battle reuses the stored battle record. Otherwise the
        /// battle is verified through QueryBattle, using args enriched with chapter, level, boss
        /// index, theme id, base index and the stored seed. Afterwards the battle record is
        /// removed, the join and progress counters rise, and VoidClashBattleOver computes the ns, s
        /// and w values that are returned.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_BATTLE_OVER(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var logic = handler as Theme_VoidClashBattle;
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }

            DData logDb = args.QueryBoolean("isJump") ? role.Player.GetBattleDb(BattleType.VoidClash) : null;
            int index = args.QueryInt("index");
            var newLevel = theme.GetVoidClashNewLevel(index);
            // Bases are numbered three per stage across stages: stage 2 with index 1 gives (2 - 1)
            // * 3 + 1 = 4, which selects chapter 383000.
            int bossIndex = (handler.Stage - 1) * 3 + index;
            int chapter = 0;
            switch (bossIndex)
            {
                case 1:
                    chapter = 380000;
                    break;
                case 2:
                    chapter = 381000;
                    break;
                case 3:
                    chapter = 382000;
                    break;
                case 4:
                    chapter = 383000;
                    break;
                case 5:
                    chapter = 384000;
                    break;
                case 6:
                    chapter = 385000;
                    break;
                case 7:
                    chapter = 386000;
                    break;
                case 8:
                    chapter = 387000;
                    break;
                case 9:
                    chapter = 388000;
                    break;
                // A boss index outside 1 to 9, from an unexpected stage or index, is rejected
                // before any battle state changes.
                default:
                    return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            if (logDb == null)
            {
                args.Add("chapter", chapter);
                args.Add("lv", newLevel.index);
                args.Add("bossIndex", bossIndex);
                args.Add("Theme", id);
                args.Add("baseIndex", index);
                args.Add("seed", role.Player.GetBattleSeed(BattleType.VoidClash));
                logDb = await BattleHelper.QueryBattle(BattleType.VoidClash, role.Player, args);
                // A failed query returns its error and leaves the battle record in place.
                if (!ErrType.IsSuccess(logDb))
                {
                    return logDb;
                }
            }

            // The record is removed before the phase re-check below, so a phase that has ended
            // still clears it.
            role.Player.RemoveBattle(BattleType.VoidClash);
            // Re-checked because the awaited query may span the end of the battle phase.
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }

            // Both counters rise on every settled battle, win or lose.
            ++theme.JoinTimes;
            ++theme.ProgValue;
            bool isWin = logDb.QueryBoolean("iswin");
            var result = await self.VoidClashBattleOver(isWin, role, theme, index, handler.RankDate, id, logDb, bossIndex);
            DData rsp = new DData();
            rsp.Set("ns", result.ns);
            rsp.Set("s", result.s);
            rsp.Set("w", result.w);

            //准备战斗校验
            var team = role.Player.GetBattleTeam(BattleType.VoidClash);
            // The team and the server battle version are returned only when team checking is
            // enabled and a team is recorded.
            if (team != null && Define.CheckTeam)
            {
                rsp.Set("team", team);
                rsp.Set("sver", BattleMgr.FVersion);
            }
            return rsp;
        }

        /// <summary>
        /// Buys shop entry no, num times. The theme and handler are fetched again after the rank
        /// query await, and the shop check runs on the refreshed theme with the prior purchase
        /// count.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_SHOP(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int no = args.QueryInt("no");
            int num = args.QueryInt("num");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }

            var config = theme.GetCategory().Get(no);
            int alreadyBuyTime = 0;
            // For a limited entry once the stage state is over, the prior count comes from the
            // role's index on the theme rank; in every other case it is 0.
            if (config.QueryInt("BuyLimet") == 1 && VoidClashBattleState.IsOver(handler.Stage))
            {
                alreadyBuyTime = await Api.Rank.QueryIndexAsync(RankType_Theme, theme.ID, role.Guid, theme.StartTime);
            }

            // Re-fetched because the awaited rank query lets the theme close or change before the
            // purchase is applied.
            theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var errInfo = theme.VoidClashCheckShop(role, no, num, alreadyBuyTime);
            if (errInfo != null)
            {
                return ResponseUtil.CommonError(errInfo);
            }

            // Only limited entries record the purchase in the theme progress.
            if (!config.IsNoLimit())
            {
                theme.AddProgress(no, num);
            }

            // A bulk buy scales every cost and every bonus by num: a cost of 20 of an item with
            // num 3 charges 60. A single buy passes the config arrays to the array overloads
            // directly.
            if (num > 1)
            {
                var costItems = config.CostItems;
                var costNums = config.CostNums;
                for (int i = 0; i < costItems.Length; i++)
                {
                    role.Cost(costItems[i], costNums[i] * num, handler.Name);
                }

                foreach (var info in config.GetBonusInfos())
                {
                    role.GiveBonus(info.ClassId, info.Amount * num, handler.Name);
                }
            }
            else
            {
                role.Cost(config.CostItems, config.CostNums, handler.Name);
                role.GiveBonus(config.GetBonusInfos(), handler.Name);
            }

            await ETTask.CompletedTask;
            return ResponseUtil.Success;
        }

        /// <summary>
        /// Claims task rewards for the group of task no. It refuses only when no itself is already
        /// claimed. It then walks every task in that group and grants each unclaimed task whose
        /// condition is met, so one call can pay out several tasks. Tasks with any other TaskId are
        /// skipped.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_REWORE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int no = args.QueryInt("no");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var config = theme.GetTaskCategory().Get(no);
            if (theme.IsTaskBonused(no))
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Bonused);
            }

            // A group with no task list returns success without granting anything.
            var taskList = theme.GetTaskCategory().GetTasks(config.Group);
            if (taskList == null)
            {
                await ETTask.CompletedTask;
                return ResponseUtil.Success;
            }
            foreach (var item in taskList)
            {
                //关卡积分
                if (item.TaskId == 108)
                {
                    if (theme.GetTaskProgValue(item.TaskId) >= item.Cond)
                    {
                        //满足条件，但是可能任务Id没有完成和，需要继续检验下一个任务item
                        if (!theme.IsTaskBonused(item.Id))
                        {
                            // The task is marked claimed before its bonus is given, so each task
                            // id pays out once.
                            theme.SetTaskBonused(item.Id, true);
                            role.GiveBonus(item.GetBonusInfos(), "魔渊鏖战");
                        }
                    }
                    continue;
                }
                if (item.TaskId == 109)
                {
                    // Progress is read in hundreds with three subtracted: progress 750 gives 750 /
                    // 100 - 3 = 4, which is compared with the condition from GetVoidClashTaskCond.
                    int finish = theme.GetTaskProgValue(item.TaskId) / 100 - 3;//三个boss
                    if(finish >= theme.GetVoidClashTaskCond(item))
                    {
                        if(!theme.IsTaskBonused(item.Id))
                        {
                            theme.SetTaskBonused(item.Id, true);
                            role.GiveBonus(item.GetBonusInfos(), "魔渊鏖战");
                        }
                    }
                }
            }
            await ETTask.CompletedTask;
            return ResponseUtil.Success;
        }

        /// <summary>
        /// The score lookup is forwarded to the zone server chosen by the theme start time, and its
        /// reply goes back to the client as is.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_LOOK_SCORE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }

            return await Api.Zone.SendZone(theme.StartTime, (ushort)MsgId_ActivityServer.VOIDCLASH_LOOK_SCORE, new DData("guid", role.Guid, "id", id));
        }

        /// <summary>
        /// Resets one base so its boss run can restart. Before the reset, the best combined score
        /// and the best combined level across the three bases are kept in MaxScore and MaxLevel.
        /// The chosen base then returns to level 100 and score 0, and its recommend and failure
        /// slots are restored.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_LOOK_RESET(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var logic = handler as Theme_VoidClashBattle;
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            {
                int index = args.QueryInt("i");
                // Only the three base constants are accepted; any other i is rejected before theme
                // state changes.
                if (index != VoidClashBattle.BaseIndex_Chisel
                    && index != VoidClashBattle.BaseIndex_Tower
                    && index != VoidClashBattle.BaseIndex_Advent)
                {
                    return ResponseUtil.CommonError(PublicError.Data_Error);
                }
                // For example, scores 300, 0 and 450 make tscore 750, which replaces any MaxScore
                // below 750.
                int tscore = theme.NewScore1 + theme.NewScore2 + theme.NewScore3;
                if (theme.MaxScore < tscore)
                {
                    theme.MaxScore = tscore;
                }
                tscore = theme.NewLevel1 + theme.NewLevel2 + theme.NewLevel3;
                if (theme.MaxLevel < tscore)
                {
                    theme.MaxLevel = tscore;
                }
                switch (index)
                {
                    case VoidClashBattle.BaseIndex_Chisel:
                        theme.NewLevel1 = 100;
                        theme.NewScore1 = 0;
                        break;
                    case VoidClashBattle.BaseIndex_Tower:
                        theme.NewLevel2 = 100;
                        theme.NewScore2 = 0;
                        break;
                    case VoidClashBattle.BaseIndex_Advent:
                        theme.NewLevel3 = 100;
                        theme.NewScore3 = 0;
                        break;
                }

                // The zero-based slot for this stage and base: stage 2 with an index of 3 gives (2
                // - 1) * 3 + 3 - 1 = 5.
                int failure = (logic.Stage - 1) * 3 + index - 1;
                theme.Recommend[failure] = theme.RecommendEx[failure];
                // The array was changed in place, so it is assigned back to run the property
                // setter; Failure is handled the same way below.
                theme.Recommend = theme.Recommend;

                theme.Failure[failure] = 0;
                theme.Failure = theme.Failure;
            }

            await ETTask.CompletedTask;
            return ResponseUtil.Success;
        }

        /// <summary>
        /// Runs a whole boss battle in one call. It registers a battle with a fresh seed and runs
        /// it through StartJumpBattle with the same args the over handler builds. It then settles
        /// the battle like the over handler and returns iswin together with the settlement values.
        /// </summary>
        public static async ETTask<DData> CMD_VOIDCLASH_LOOK_AUTO(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<VoidClashBattle>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var handler = self.GetRankHandler(id);
            if (handler == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var logic = handler as Theme_VoidClashBattle;
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }

            int index = args.QueryInt("index");

            //生成战斗种子
            long seed = IdGenerater.GenerateId();
           
            TeamType type = TeamType.VoidClashBoss_Chisel;
            switch (index)
            {
                case VoidClashBattle.BaseIndex_Chisel:
                    type = TeamType.VoidClashBoss_Chisel;
                    break;
                case VoidClashBattle.BaseIndex_Tower:
                    type = TeamType.VoidClashBoss_Tower;
                    break;
                case VoidClashBattle.BaseIndex_Advent:
                    type = TeamType.VoidClashBoss_Advent;
                    break;
            }
            role.Player.AddBattle(BattleType.VoidClash, seed, type, true, null);
            var response = new DData();
            int bossIndex = (handler.Stage - 1) * 3 + index;
            int chapter = 0;
            switch (bossIndex)
            {
                case 1:
                    chapter = 380000;
                    break;
                case 2:
                    chapter = 381000;
                    break;
                case 3:
                    chapter = 382000;
                    break;
                case 4:
                    chapter = 383000;
                    break;
                case 5:
                    chapter = 384000;
                    break;
                case 6:
                    chapter = 385000;
                    break;
                case 7:
                    chapter = 386000;
                    break;
                case 8:
                    chapter = 387000;
                    break;
                case 9:
                    chapter = 388000;
                    break;
                default:
                    return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var newLevel = theme.GetVoidClashNewLevel(index);
            args.Add("chapter", chapter);
            args.Add("lv", newLevel.index);
            args.Add("bossIndex", bossIndex);
            args.Add("Theme", id);
            args.Add("baseIndex", index);
            args.Add("seed", role.Player.GetBattleSeed(BattleType.VoidClash));
            // On a jump error, the battle just registered is removed before returning.
            var ret = await BattleHelper.StartJumpBattle(BattleType.VoidClash, role.Player, args, response);
            if (ret != null)
            {
                role.Player.RemoveBattle(BattleType.VoidClash);
                return ret;
            }
            // The outcome is read from the stored battle record after the jump.
            var logDb = role.Player.GetBattleDb(BattleType.VoidClash);

            // Re-checked because the jump was awaited.
            logic = handler as Theme_VoidClashBattle;
            if (!logic.IsBattle)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }

            ++theme.JoinTimes;
            ++theme.ProgValue;
            role.Player.RemoveBattle(BattleType.VoidClash);

            bool isWin = logDb.QueryBoolean("iswin");
            var result = await self.VoidClashBattleOver(isWin, role, theme, index, handler.RankDate, id, logDb, bossIndex);
            response.Set("iswin", isWin);
            response.Set("ns", result.ns);
            response.Set("s", result.s);
            response.Set("w", result.w);
            return response;
        }

        // 发放回归1.0活动首登礼
        public static async ETTask<DData> CMD_WELCOMEBACK_FIRST_REWARD(this ThemeComponent self, Role role, DData args)
        {
            // Grants the first config of the main returning-player theme once, and only while that
            // theme is in its startup state. When any condition fails or the gift was already
            // claimed, a plain success is returned, so repeated calls grant nothing.
            var theme = role.GetThemeWelcomeBackMain();
            if (theme != null && theme is ThemeWelcomeBack wbTheme)
            {
                if (wbTheme.IsInStartupState())
                {
                    var config = wbTheme.GetCategory().GetFirst();
                    if (!wbTheme.IsBonused(config.Id))
                    {
                        role.GiveBonus(config.GetBonusInfos(), "回归活动");
                        wbTheme.SetBonused(config.Id, true);

                        DData sync = new DData();
                        sync.Set("bonus", role.ExportBonus());
                        
                        return sync;
                    }
                }
            }
            return ResponseUtil.Success;
        }

        // 领取回归1.0活动1-7天奖励
        public static async ETTask<DData> CMD_WELCOMEBACK_SIGN_REWARD(this ThemeComponent self, Role role, DData args)
        {
            // Claims the reward for one sign-in day. CheckSignReward signals success with a null
            // or empty string; any message yields a generic Data_Error rather than the message
            // itself.
            int day = args.QueryInt("day");
            var theme = role.GetTheme<ThemeWelcomeBackSign>(args.QueryInt("id"));
            if (theme == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            if (string.IsNullOrEmpty(theme.CheckSignReward(day)))
            {
                var config = theme.GetConfig(day);
                if (config == null)
                {
                    Log.Error($"不存在第{day}天的回归奖励配置！");
                    return ResponseUtil.CommonError(PublicError.Data_Error);
                }

                var items = config.GetBonusInfos();
                // Marked claimed before the items are given.
                theme.SetBonused(config.Id, true);
                role.GiveBonus(items, "回归活动");

                return ResponseUtil.Success;
            }
            return ResponseUtil.CommonError(PublicError.Data_Error);
        }

        // 领取每日登录奖
        public static async ETTask<DData> CMD_WELCOMEBACK_DAILY_REWARD(this ThemeComponent self, Role role, DData args)
        {
            // Claims every pending daily login reward at once.
            var theme = role.GetTheme<ThemeWelcomeBackDaily>(args.QueryInt("id"));
            if (theme == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }

            // The day count includes the startup day: a startup at the start of a day three days
            // ago gives 3 + 1 = 4, so days 1 to 4 are checked. Division truncates toward zero, so
            // a startup earlier today yields day 1 only.
            int daySum = (int)((DateMgr.Game.GetDayStartTime() - theme.StartupTime) / DateMgr.DayTime) + 1;
            int dayCount = 0;
            for (int i = 1; i <= daySum; i++)
            {
                // A day counts only when it is unclaimed and its login flag is set, and it is
                // marked claimed as it is counted.
                if (!theme.IsBonused(i) && ThemeWelcomeBackDaily.LogInFlag.Check(theme, i))
                {
                    dayCount++;
                    theme.SetBonused(i, true);
                }
            }
            if (dayCount > 0)
            {
                // Each counted day pays the same one-day bonus, so three pending days give it
                // three times.
                var item = theme.GetWelcomeBackDailyBonusOneDay();
                for (int i = 0; i < dayCount; i++)
                {
                    role.GiveBonus(item, "回归活动");
                }
            }
            
            return ResponseUtil.Success;
        }

        /// <summary>
        /// Rolls the dice board. A times value of 0 means up to 10 rolls, limited by the dice held.
        /// The count is then cut to the dice owned and by FixRoundTimes, so a batch stops at the
        /// end of a lap. Each roll picks a step of 1 to 4 by weight, pays the cells passed and
        /// landed on, and moves the pointer. Dice are charged in one call for the rolls actually
        /// made.
        /// </summary>
        public static async ETTask<DData> CMD_YUMMY_DRAW(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<YummyDraw>(id);
            if (theme == null)
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var config = theme.GetConfig();
            var diceItem = config.GetItem();
            int times = args.QueryInt("times");
            if (times == 0)
            {
                times = Math.Min(10, role.GetItemNum(diceItem));
            }

            int ownItemNum = role.GetItemNum(theme.GetConfig().GetItem());
            // With no dice owned, times is left as it is and the checker sees it unchanged.
            if (ownItemNum > 0 && times >= ownItemNum)
            {
                times = ownItemNum;
            }

            var configs = YummyDrawPropConfigCategory.Instance.GetConfigs(config.Id);
            times = FixRoundTimes(theme, configs.Count, times);
            string errInfo = CheckYummyDraw(self, role, theme, times);
            if (errInfo != null)
            {
                return ResponseUtil.CommonError(errInfo);
            }
            
            int gLevel = theme.Level;
            int pointIndex = theme.ProgValue2;

            var gConfig = YummyDrawLevelConfigCategory.Instance.GetConfig(config.Id, gLevel);

            DData dds = new DData();
            List<int> faces = new List<int>();
            // Weights for steps 1 to 4. A step is excluded when its face was already rolled in the
            // current set or when its target cell has no config.
            var weight = new int[4];
            for (int i = 0; i < times; i++)
            {
                int allWeight = 0;
                for (int j = 0; j < 4; j++)
                {
                    if (theme.IsDiced(j + 1))
                    {
                        weight[j] = 0;
                        continue;
                    }

                    var cellConfig = configs.GetValue(pointIndex + j + 1);
                    if(cellConfig == null)
                    {
                        weight[j] = 0;
                        continue;
                    }
                    weight[j] = cellConfig.Weight;
                    allWeight += cellConfig.Weight;
                }

                // Select returns a zero-based slot, so index is the step size, 1 to 4.
                int index = RandomX.I.Select(weight, allWeight) + 1;
                // Cells passed over pay out only when they are type 1, and they are then marked
                // collected.
                for (int j = 1; j < index; j++)
                {
                    var cellConfig = configs.GetValue(pointIndex + j);
                    if (cellConfig.Type == 1)
                    {
                        GiveCellBonus(role, cellConfig, config, gConfig, gLevel);
                        theme.SetTileBonused(cellConfig.No, true);
                    }
                }

                var newCellConfig = configs.GetValue(pointIndex + index);
                GiveCellBonus(role, newCellConfig, config, gConfig, gLevel);
                theme.SetTileBonused(newCellConfig.No, true);
                // Every roll also pays the two level items of the current level config.
                role.GiveBonus(gConfig.Item1, gConfig.Num1, config.Name);
                role.GiveBonus(gConfig.Item2, gConfig.Num2, config.Name);

                theme.ProgValue += index;
                pointIndex += index;
                // Passing the board end wraps the pointer and raises the level, capped at the
                // group count when stored; collected tiles are reset.
                if (pointIndex >= configs.Count)
                {
                    pointIndex -= configs.Count;
                    gLevel++;
                    int maxGLevel = YummyDrawLevelConfigCategory.Instance.GetGroupCount(config.Id);
                    theme.Level = Math.Min(maxGLevel, gLevel);
                    gConfig = YummyDrawLevelConfigCategory.Instance.GetConfig(config.Id, gLevel);
                    theme.ResetTileBonused(configs.Count);
                    // Zeroing times ends the loop after this roll, so a batch never continues into
                    // the next lap.
                    times = 0;
                }

                theme.ProgValue2 = pointIndex;
                faces.Add(index);
                // The rolled face stays blocked until all four faces have been used, and then all
                // are freed.
                theme.SetDiced(index, true);
                if(theme.IsAllDiced())
                {
                    theme.ResetDiced();
                }

                role.AddDailyRecord((int)RecordType.ActivityDici, 1);
            }

            // Dice are charged after the loop, one per entry in faces, so the charge matches the
            // rolls made even when a lap ended early.
            role.CostItem(diceItem, faces.Count, config.Name, true);
            // The rank uses ProgValue, which grows by each step and is never wrapped here.
            TryInsertRank(self, role, theme, theme.ProgValue);
            dds.Set("d", faces);
            dds.Set("rewards", role.ExportBonus());

            return dds;
        }

        /// <summary>
        /// Caps a multi-roll batch so it ends by the roll that would first reach the board end. It
        /// simulates the still unrolled faces in ascending order, then steps of 1, 2, 3 and upward.
        /// Example: on a board of 20 at position 15 with no faces rolled and 10 rolls asked,
        /// positions go 16, 18, 21, so 3 rolls are allowed. A request of 0 or 1 passes through
        /// unchanged.
        /// </summary>
        private static int FixRoundTimes(YummyDraw theme, int maxStep, int times)
        {
            if (times <= 1)
                return times;
            int returnTimes = 0;
            // Position within the current lap, derived from the lifetime progress.
            int tmpProgValue = theme.ProgValue % maxStep;
            for (int i = 0; i < 4; i++)
            {
                if (times <= 0)
                    break;
                if(!theme.IsDiced(i + 1))
                {
                    tmpProgValue += i + 1;
                    times--;
                    returnTimes++;
                    if (tmpProgValue >= maxStep)
                        return returnTimes;
                }
            }
            for (int i = 1; i <= times; i++)
            {
                tmpProgValue += i;
                returnTimes++;
                if (tmpProgValue >= maxStep)
                    return returnTimes;
            }
            return returnTimes;
        }

        /// <summary>
        /// Pays one board cell according to its type. Type 0 gives the first item. Type 1 picks by
        /// level, counting from one and clamped to the last entry, so level 3 with two items gives
        /// the second. Type 2 draws a food by weight from the level config, with an amount between
        /// its lower and upper bounds. Type 3 gives the level config bonus list. Other types are
        /// logged and pay nothing.
        /// </summary>
        private static void GiveCellBonus(Role role, YummyDrawPropConfig cfg, ThemesConfig config, 
            YummyDrawLevelConfig levelConfig, int level)
        {
            switch (cfg.Type)
            {
                case 0:
                    role.GiveBonus(cfg.Items[0], cfg.Nums[0], config.Name);
                    break;
                case 1:
                    int[] items = cfg.Items;
                    int[] nums = cfg.Nums;
                    role.GiveBonus(items[Math.Min(level, items.Length)-1], nums[Math.Min(level, nums.Length)-1], config.Name);
                    break;
                case 2:
                    int foodIndex = RandomX.I.Select(levelConfig.FoodProps);
                    int foodNum = RandomX.I.Select(levelConfig.FoodLower[foodIndex], levelConfig.FoodUpper[foodIndex]);
                    role.GiveBonus(levelConfig.Foods[foodIndex], foodNum, config.Name);
                    break;
                case 3:
                    role.GiveBonus(levelConfig.GetBonusInfos(), config.Name);
                    break;
                default: 
                    Log.Error($"Not support {nameof(YummyDrawPropConfig)} of type {cfg.Type}");
                    break;
            }
        }

        /// <summary>
        /// Starts a flappy run. After the checker passes, both join counters rise and a new seed is
        /// stored on the theme; the seed is not included in the response.
        /// </summary>
        public static async ETTask<DData> CMD_YUMMY_FLAPPY_START(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            var theme = role.GetTheme<YummyFlappy>(id);
            string errInfo = CheckYummyFlappyStart(self, role, theme);
            if (errInfo != null)
            {
                return ResponseUtil.CommonError(errInfo);
            }
            ++theme.JoinTimes;
            ++theme.JoinTimesAll;
            theme.Seed = IdGenerater.GenerateId();
            return ResponseUtil.Success;
        }
    }
}
