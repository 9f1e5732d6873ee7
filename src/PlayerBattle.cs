namespace ETModel
{
    /// <summary>
    /// 玩家进行中的战斗：种子、出战阵容和战斗记录
    /// </summary>
    public class PlayerBattle
    {
        public long Seed { get; set; }

        public TeamType Team { get; set; }

        /// <summary>
        /// 结算时是否回传阵容校验
        /// </summary>
        public bool KeepTeam { get; set; }

        public DData Db { get; set; }
    }
}
