/*
 * Opens a reward box node (message 9504): the node is closed, BoxCount rises, and the storey's
 * reward list from MazeRewardConfig is granted and recorded. The sixth box switches on the all-box
 * mode: enough unpassed empty nodes become revealed battles to bring the battle count to six,
 * every remaining unpassed empty node is closed and every other unpassed node is marked Pass. The
 * reply carries the role's exported bonus.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_REWORD_POINT: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9504;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (player.MazeInfo.CheckTimeOver())
            {
                return ResponseUtil.CommonError("MazeTimeOver");
            }
            var id = args.QueryString("id");
            var index = int.Parse(id);
            if (!player.MazeInfo.CheckCanClick(index))
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var node = player.MazeNodeContainer.GetNode(id);
            if(node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Reward)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            player.MazeInfo.InNode = index;
            node.NodeState = (int)EnumMazeState.Auditing;
            player.MazeInfo.BoxCount += 1;
            // The config is looked up by 1 and the current storey; a missing config or list grants
            // nothing, but the box still counts toward BoxCount.
            var list = MazeRewardConfigCategory.Instance.GetConfig(1, player.MazeInfo.InStorey)?.GetBonusInfos();
            if(list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    player.Role.GiveBonus(list[i], "迷宫");
                }
                player.MazeInfo.AddRewardData(list);
			}
            HA.LogMaze(player.Role, 3, 0, index, (int)EnumMazePointType.Reward, 0, 0, player.MazeInfo.InStorey, 0, 0, 0);
            //是否开启 全开宝箱模式
            if (player.MazeInfo.BoxCount == 6)
            {
                // With BattleCount1 2 and BattleCount2 1, three more battles are needed; a count
                // already at six or more skips the conversion.
                var needBattle = 6 - (player.MazeInfo.BattleCount1 + player.MazeInfo.BattleCount2);
                HA.LogMaze(player.Role, 4, 0, 0, 0, 0, 0, player.MazeInfo.InStorey, needBattle, 0, 0);
                if (needBattle > 0)
                {
                    var newlist = new List<string>();
                    foreach (MazeNodeEns item in player.MazeNodeContainer.Values)
                    {
                        if(item.NodeType == (int)EnumMazePointType.None && item.NodeState == (int)EnumMazeState.NotPass)
                        {
                            newlist.Add(item.Index);
                        }
                    }
                    // Candidates are only unpassed empty nodes; each one picked becomes a revealed
                    // battle with a level from GetBattleLevel.
                    var battlelist = RandomX.I.SelectItems(newlist, needBattle);
                    if (battlelist != null && battlelist.Count > 0)
                    {
                        foreach (var item in battlelist)
                        {
                            var newNode = player.MazeNodeContainer.GetNode(item);
                            if(newNode != null)
                            {
                                newNode.NodeType = (int)EnumMazePointType.Battle;
                                newNode.NodeState = (int)EnumMazeState.Reveal;
                                newNode.BattleLevel = player.MazeInfo.GetBattleLevel();
                                // NoBattleData counts these added battles per storey and battle
                                // level, under keys such as k2_1 for storey 2, level 1.
                                var noKey = $"k{player.MazeInfo.InStorey}_{newNode.BattleLevel}";
                                var count = player.MazeInfo.NoBattleData.QueryInt(noKey);
                                player.MazeInfo.NoBattleData.Set(noKey, count + 1);
                                // Level 1 battles count toward BattleCount1 and every other level
                                // toward BattleCount2, keeping their sum in step with the
                                // six-battle checks in the matching and empty-node handlers.
                                if(newNode.BattleLevel == 1)
                                    player.MazeInfo.BattleCount1 += 1;
                                else
                                    player.MazeInfo.BattleCount2 += 1;
                            }
                        }
                    }
                }
                player.MazeInfo.NoBattleData = player.MazeInfo.NoBattleData;
                // This sweep runs after the conversion, so the new battle nodes are already Reveal
                // and are left alone; leftover empty nodes close and other unpassed nodes open.
                foreach (MazeNodeEns item in player.MazeNodeContainer.Values)
                {
                    if(item.NodeState == (int)EnumMazeState.NotPass)
                    {
                        if(item.NodeType == (int)EnumMazePointType.None)
                        {
                            item.NodeState = (int)EnumMazeState.Auditing;
                        }
                        else
                        {
                            item.NodeState = (int)EnumMazeState.Pass;
                        }
                    }
                }
            }
            // The exported bonus is returned even when no reward list was found.
            var bonus = player.Role.ExportBonus();
            var body = new DData();
            body.Set("bonus", bonus);
            return body;
        }
    }
}
