/*
 * Plain data holder for a player's battle in progress: its seed, the team type fighting, a
 * keep-team flag and a data record.
 */
namespace ETModel
{
    // 玩家进行中的战斗：种子、出战阵容和战斗记录
    public class PlayerBattle
    {
        public long Seed { get; set; }

        public TeamType Team { get; set; }

        // 结算时是否回传阵容校验
        public bool KeepTeam { get; set; }

        public DData Db { get; set; }
    }
}
