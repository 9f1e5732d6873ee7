// Stand-in for the rank server, reached through Api.Rank; keeps its state in memory in this process.
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class RankServer
    {
        // (榜类型, 活动id, 开始时间) => 玩家 => 分数
        private readonly Dictionary<(int, int, long), Dictionary<long, long>> ranks = new Dictionary<(int, int, long), Dictionary<long, long>>();

        public void Insert(int rankType, int themeId, long guid, long startTime, long score)
        {
            var key = (rankType, themeId, startTime);
            if (!this.ranks.TryGetValue(key, out Dictionary<long, long> rank))
            {
                rank = new Dictionary<long, long>();
                this.ranks[key] = rank;
            }
            rank[guid] = score;
        }

        // 名次，从1起；不在榜上为0
        public ETTask<int> QueryIndexAsync(int rankType, int themeId, long guid, long startTime)
        {
            int index = 0;
            if (this.ranks.TryGetValue((rankType, themeId, startTime), out Dictionary<long, long> rank) && rank.TryGetValue(guid, out long score))
            {
                index = 1;
                foreach (long other in rank.Values)
                {
                    if (other > score)
                    {
                        ++index;
                    }
                }
            }
            return ETTask<int>.FromResult(index);
        }
    }
}
