/*
 * Maze reward row keyed by type and storey; GetBonusInfos returns the stored Bonus list itself.
 */
using System.Collections.Generic;

namespace ETModel
{
    public class MazeRewardConfig : IConfig
    {
        public int Id { get; set; }

        public int Type { get; set; }

        public int Storey { get; set; }

        public List<BonusInfo> Bonus { get; set; }

        public List<BonusInfo> GetBonusInfos()
        {
            return this.Bonus;
        }
    }
}
