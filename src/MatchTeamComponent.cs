/*
 * Holds match teams in a dictionary keyed by their string index, starting empty.
 */
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 匹配队伍库：索引 => 队伍；迷宫用到的随玩家存档保存
    /// </summary>
    public class MatchTeamComponent
    {
        public Dictionary<string, MatchTeamEntity> Entities { get; } = new Dictionary<string, MatchTeamEntity>();
    }
}
