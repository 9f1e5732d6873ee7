/*
 * Spends one of item 1298 to fully heal the maze party. Every fallen member is revived with full
 * HP and SkillP 50 and, where possible, put back into its recorded maze team slot, while living
 * members are refilled to full HP. The request fails if the maze time is over or the player holds
 * none of the item. Afterwards BattleBuffCount is set to 3 and the action is logged.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
    public class CMD_MAZE_REVIVE: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9515;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (player.MazeInfo.CheckTimeOver())
            {
                return ResponseUtil.CommonError("MazeTimeOver");
            }
            if (player.GetItemNum(1298) <= 0)
            {
                return ResponseUtil.CommonError(MessageCode.NotEnough_Item);
            }
            var playerData = player.MazeInfo.PlayerData;
            var die = new List<string>();
            var alive = new List<string>();
            // Members are split into dead and alive first; the ShapeSkillRecord entry is not a
            // member and is skipped.
            foreach (var item in playerData)
            {
                if (item.Key == "ShapeSkillRecord")
                    continue;
                if ((item.Value as DData).QueryFix64("HpP") <= 0)
                {
                    die.Add(item.Key);
                }
                else
                {
                    alive.Add(item.Key);
                }
            }
            // The item is spent only after both checks pass, and nothing after this point returns
            // an error.
            player.CostItem(1298, 1, "迷宫");
            var team = player.GetTeam(TeamType.Maze);
            foreach (var item in die)
            {
                var data = playerData.QueryData(item);
                if (data != null)
                {
                    data.SetInt("Hp", data.QueryInt("MaxHp"));
                    data.SetFix64("HpP", 1);
                    data.SetInt("SkillP", 50);
                    //上单位
                    var pos = player.MazeInfo.DieData.QueryInt(item);
                    // This follows the same rule as the hospital revive: the unit rejoins only its
                    // recorded slot (pos 0 means none), only if that slot is empty and
                    // GetSlotMulti gives Item1 0.
                    if (pos != 0 && team != null && team.GetUnit(pos) == null)
                    {
                        var unit = player.GetUnit(long.Parse(item));
                        if (unit != null)
                        {
                            if (team.GetSlotMulti(0, unit.UnitId).Item1 == 0)
                            {
                                team.UnitUp(pos, unit);
                            }
                        }
                    }
                }
            }
            // Living members get full HP, but their SkillP is left as it was.
            foreach (var item in alive)
            {
                var data = playerData.QueryData(item);
                if (data != null)
                {
                    data.SetInt("Hp", data.QueryInt("MaxHp"));
                    data.SetFix64("HpP", 1);
                }
            }
            player.MazeInfo.PlayerData = playerData;
            player.MazeInfo.BattleBuffCount = 3;
            HA.LogMaze(player.Role, 6, 0, 0, 0, 0, 0, 0, 0, 0, 0);
            return ResponseUtil.Success;
        }
    }
}
