/*
 * A stored match team: its lookup index, power, robot flag and team data.
 */
namespace ETModel
{
    /// <summary>
    /// 一支可被匹配的队伍
    /// </summary>
    public class MatchTeamEntity
    {
        public string Index { get; set; }

        public long Power { get; set; }

        public bool IsRobot { get; set; }

        public TeamData Team { get; set; }
    }
}
