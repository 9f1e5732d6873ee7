/*
 * Runs a quiz round for one activity. TryStart spends a round, shuffles the activity's questions
 * and prepares the first. TryContinue shuffles options and sets a deadline for each next question.
 * TryBalance ends the round and pays the score as the activity item. Question positions are
 * 1-based and FinishIndex marks the last one done.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 情人节答题：每轮按题库乱序出题，每题4个乱序选项，限时10秒；结算按分数发活动道具
    public class ValentineQuestion : Theme
    {
        // 免费轮数，另加购买的次数
        public const int FreeTimes = 1;

        public bool Running { get; set; }

        // 当前题号，从1起
        public int QuestionIndex { get; set; }

        public int FinishIndex { get; set; }

        public List<int> Questions { get; set; } = new List<int>();

        public List<int> RandomList { get; set; } = new List<int>();

        public long OverTime { get; set; }

        public int Score { get; set; }

        public int DailyScore { get; set; }

        public int TotalScore { get; set; }

        public int BuyTimes { get; set; }

        // 开始新一轮，没有次数时false
        public bool TryStart()
        {
            // JoinTimes counts started rounds. Example: BuyTimes 2 allows 3 rounds.
            if (this.JoinTimes >= FreeTimes + this.BuyTimes)
            {
                return false;
            }
            ++this.JoinTimes;
            List<int> pool = ThemeQuestionPoolConfigCategory.Instance.GetQuestions(this.ID);
            // Picking pool.Count items without repeats shuffles the whole bank.
            this.Questions = RandomX.I.SelectItems(pool, pool.Count);
            this.Running = true;
            this.Score = 0;
            this.FinishIndex = 0;
            this.QuestionIndex = 1;
            // Prepares the first question's options and timer. With an empty bank TryContinue
            // returns false and leaves RandomList and OverTime as they were, yet the round still
            // starts.
            this.TryContinue(0, this.Questions.Count);
            return true;
        }

        public int GetQuestionValue(int qIdx)
        {
            // qIdx is 1-based, so question 1 is element 0.
            return this.Questions[qIdx - 1];
        }

        public void SetQuestionFinish(int qIdx)
        {
            this.FinishIndex = qIdx;
        }

        public bool IsQuestionFinish(int qIdx)
        {
            // Every question up to FinishIndex counts as done.
            return qIdx <= this.FinishIndex;
        }

        // 第pos个(1-4)位置上的选项值，没有时为0
        public int GetRandomList(int pos)
        {
            return pos >= 1 && pos <= this.RandomList.Count ? this.RandomList[pos - 1] : 0;
        }

        // 还有下一题时打乱选项并开始计时
        public bool TryContinue(int qIdx, int maxIdx)
        {
            // qIdx is the number of questions already passed, so with 5 questions, qIdx 5 ends the
            // sequence.
            if (qIdx >= maxIdx)
            {
                return false;
            }
            // A random permutation of the four option values; position p shows RandomList[p-1].
            this.RandomList = RandomX.I.SelectItems(new List<int> { 1, 2, 3, 4 }, 4);
            // The deadline is 10 units past now on the DateMgr.Game clock.
            this.OverTime = DateMgr.Game.Now + 10;
            return true;
        }

        // 结算本轮：按分数发活动道具
        public bool TryBalance()
        {
            if (!this.Running)
            {
                return false;
            }
            // Running is cleared before paying, so a repeated call returns false and pays nothing.
            this.Running = false;
            ThemesConfig config = this.GetConfig();
            if (this.Score > 0)
            {
                // The amount equals Score. Score is reset only by TryStart, and DailyScore and
                // TotalScore are not touched here.
                this.Role.GiveBonus(config.GetItem(), this.Score, config.Name);
            }
            return true;
        }
    }
}
