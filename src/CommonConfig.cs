/*
 * Static tuning values shared across modules, here match probabilities per maze storey.
 */
namespace ETModel
{
    public static class CommonConfig
    {
        /// <summary>
        /// 迷宫每层匹配到真实玩家的概率（百分比）
        /// </summary>
        public static int[] MazeBattlePlayerProb = { 50, 60, 70 };
    }
}
