/*
 * Picks the opponent team for a battle or boss node (message 9501) and returns it under the key
 * "team". When the node has no team yet, it builds a power window from MaxPower and a
 * MazeMatchConfig row and, with a per-storey chance, looks for a real player in that window whose
 * normal team is copied. Failing that, it builds a robot from the player's base team at a random
 * power in the window. The chosen team's index is stored on the node, so later calls return the
 * same team.
 */
using System;
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_MATCHTEAM : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9501;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            var node = player.MazeNodeContainer.GetNode(args.QueryString("id"));
            if(node == null || node.NodeState == (int)EnumMazeState.Auditing)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            if(node.NodeType != (int)EnumMazePointType.Battle && node.NodeType != (int)EnumMazePointType.Boss)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            // The node becomes the current node before any matching, even when a team is already
            // stored; int.Parse throws if Index is not numeric.
            player.MazeInfo.InNode = int.Parse(node.Index);
            if (string.IsNullOrEmpty(node.TeamIndex))
            {
                //获取匹配数据
                //战力配置
                var power = player.MazeInfo.MaxPower;
                // The third key is the number of battles so far plus one: with BattleCount1 2 and
                // BattleCount2 1, the row for the fourth battle is used.
                var config = MazeMatchConfigCategory.Instance.GetConfig(player.MazeInfo.InStorey, node.BattleLevel, player.MazeInfo.BattleCount1 + player.MazeInfo.BattleCount2 + 1);
                //匹配玩家
                var tempNewer = player.Role.GetTaskRecord((int)QuestMainType.Assist) == 0;
                // Start and end are percentages of MaxPower: with power 10000, Start 90 and End
                // 110, the window is 9000 to 10999.
                var start = power * (tempNewer ? config.TempStart : config.Start) / 100;
                var end = power * (tempNewer ? config.TempEnd : config.End) / 100 - 1;
                RankRecord rankRecord = null;
                // The storey's MazeBattlePlayerProb entry is compared with a roll from Next(1,101)
                // as a percent chance; the array is indexed by InStorey minus one.
                if (RandomX.I.Next(1,101) <= CommonConfig.MazeBattlePlayerProb[player.MazeInfo.InStorey - 1])
                {
                    rankRecord = await SingleComponent<PlayerComponent>.Instance.QueryZonePlayerByPower(start, end, player.Guid);
                }
                // A match on the player's own Guid is discarded and falls through to the robot
                // path, as does a found player without a team.
                if (rankRecord != null && rankRecord.Guid != player.Guid)
                {
                    //匹配到玩家
                    var uid = rankRecord.Guid.UID();
                    var teamInfo = await Api.Player.GetTeamAsync(uid, TeamType.Normal);
                    if (teamInfo != null) 
                    {
                        var newpower = teamInfo.GetTempTeamPower();
                        // Add registers the copied team in the shared component; the node keeps
                        // only the returned entity's Index, and a copied real player's team is
                        // flagged IsRobot too.
                        var entity = SingleComponent<MatchTeamComponent>.Instance.Add(teamInfo);
                        entity.Power = newpower;
                        entity.IsRobot = true;
                        node.TeamIndex = entity.Index;
                        var teamdata = SingleComponent<MatchTeamComponent>.Instance.GetTeam(node.TeamIndex);
                        var body = new DData();
                        body.SetData("team",teamdata);
                        return body;
                    }
                }
                var robotId = IdGenerater.GenerateId();
                var team = SingleComponent<MatchTeamComponent>.Instance.GetTeam(player.MazeInfo.BaseTeamIndex);
                // The robot's power is drawn from the same window, and the value
                // GetTempTeamPower2Target returns for it is stored both in the team data and on
                // the entity.
                power = RandomX.I.Next((int)start, (int)end);
                var teamRobot = TeamData.CreateRefRobotTeam(robotId, team);
                var targetPower = teamRobot.GetTempTeamPower2Target(power);
                // ActorId, power and IsRobot are written into the team data itself, besides the
                // Power and IsRobot fields set on the entity below.
                teamRobot.SetLong("ActorId",robotId);
                teamRobot.SetLong("power",targetPower);
                teamRobot.SetBoolean("IsRobot",true);
                var entityRobot = SingleComponent<MatchTeamComponent>.Instance.Add(teamRobot);
                entityRobot.Power = targetPower;
                entityRobot.IsRobot = true;
                node.TeamIndex = entityRobot.Index;
            }
            // Reached when the node already had a team and after the robot path; the real-player
            // path returns earlier with the same reply shape.
            var teamdata2 = SingleComponent<MatchTeamComponent>.Instance.GetTeam(node.TeamIndex);
            var body2 = new DData();
            body2.SetData("team", teamdata2);
            return body2;
        }
    }
}
