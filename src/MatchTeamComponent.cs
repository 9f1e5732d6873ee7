using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 匹配队伍库（内存）：索引 => 队伍
    /// </summary>
    public class MatchTeamComponent
    {
        public Dictionary<string, MatchTeamEntity> Entities { get; } = new Dictionary<string, MatchTeamEntity>();
    }
}
