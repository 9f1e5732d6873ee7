/*
 * Match config row per storey and battle level; the Temp pair and normal pair give opponent power
 * ranges as percents of max power.
 */
namespace ETModel
{
    /// <summary>
    /// 迷宫匹配：从第BattleNo场起的对手战力区间，为最大战力的百分比；Temp*给新手
    /// </summary>
    public class MazeMatchConfig : IConfig
    {
        public int Id { get; set; }

        public int Storey { get; set; }

        public int BattleLevel { get; set; }

        public int BattleNo { get; set; }

        public int TempStart { get; set; }

        public int TempEnd { get; set; }

        public int Start { get; set; }

        public int End { get; set; }
    }
}
