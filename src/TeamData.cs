/*
 * Captures a team as a data snapshot: each position maps to a copy of unit fields including Power,
 * plus a stored total. Robot teams are cloned from such a snapshot. Unit powers in it can be
 * rescaled toward a target total.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 队伍快照："units"为站位 => 单位数据（含Power），"power"为总战力
    /// </summary>
    public class TeamData : DData
    {
        /// <summary>
        /// A missing "units" entry reads as a new empty record, so sums over it are 0.
        /// </summary>
        private DData Units => this.QueryData("units") ?? new DData();

        public static TeamData Create(Team team)
        {
            TeamData data = new TeamData();
            DData units = new DData();
            foreach (int pos in team.Slots.Keys)
            {
                Unit unit = team.GetUnit(pos);
                if (unit != null)
                {
                    // Keys are positions as strings. Values are read now, so later level changes
                    // on the Unit do not reach the snapshot.
                    units.SetData(pos.ToString(), new DData("Id", unit.Id, "UnitId", unit.UnitId, "Level", unit.Level, "Awaken", unit.Awaken, "Power", unit.Power));
                }
            }
            data.SetData("units", units);
            // Summing the stored Power values gives the same total as Team.GetPower at this
            // moment.
            data.SetLong("power", data.GetTempTeamPower());
            return data;
        }

        /// <summary>
        /// 照着参考队伍复制一支机器人队伍，没有参考队伍时为空队伍
        /// </summary>
        public static TeamData CreateRefRobotTeam(long robotId, DData baseTeam)
        {
            // A new TeamData is made by serialising baseTeam and reading it back, rather than
            // wrapping the same object.
            TeamData team = baseTeam == null ? new TeamData() : JsonConvert.DeserializeObject<TeamData>(JsonConvert.SerializeObject(baseTeam));
            // Only ActorId is set; the copied "power" entry keeps the base team's value.
            team.SetLong("ActorId", robotId);
            return team;
        }

        public long GetTempTeamPower()
        {
            long power = 0;
            foreach (KeyValuePair<string, object> pair in this.Units)
            {
                // Each entry under "units" is cast to DData, so every value there must be a DData.
                power += ((DData)pair.Value).QueryLong("Power");
            }
            return power;
        }

        /// <summary>
        /// 按比例把各单位战力调到总和约为power，返回调整后的总战力
        /// </summary>
        public long GetTempTeamPower2Target(long power)
        {
            long current = this.GetTempTeamPower();
            // The zero check keeps the division below from dividing by zero.
            if (current == 0)
            {
                return 0;
            }
            foreach (KeyValuePair<string, object> pair in this.Units)
            {
                DData unit = (DData)pair.Value;
                // Multiplying before dividing limits rounding, but integer division still
                // truncates. Example: powers 300 and 100 with target 1000 become 750 and 250.
                // Three units of 100 with target 200 become 66 each, 198 in all. The stored
                // "power" entry is not rewritten.
                unit.SetLong("Power", unit.QueryLong("Power") * power / current);
            }
            return this.GetTempTeamPower();
        }
    }
}
