/*
 * Applies a maze hospital node's effect to the player's party, chosen by the request's "s" value.
 * The effect is one of three: revive one fallen member (or top up the weakest living one), raise
 * every living member's HP fraction by 0.3, or set a one-time pill flag. Requests are refused when
 * the maze time is over, the node index is not clickable, or the node is missing, already used or
 * not a hospital. Each party entry in MazeInfo.PlayerData holds Hp, MaxHp, HpP and SkillP, and
 * revived units may be put back into their recorded maze team slot. After an accepted action the
 * node is marked Auditing and the visit is logged.
 */
using ETModel;
using System.Collections.Generic;

namespace ETHotfix
{
    public class CMD_MAZE_HOSPITAL_POINT: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9505;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (player.MazeInfo.CheckTimeOver())
            {
                return ResponseUtil.CommonError("MazeTimeOver");
            }
            var id = args.QueryString("id");
            // The id must be a decimal integer, since int.Parse throws otherwise; the same number
            // feeds the click check, the random seed and the log.
            var index = int.Parse(id);
            if (!player.MazeInfo.CheckCanClick(index))
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var node = player.MazeNodeContainer.GetNode(id);
            // Auditing marks a node already used, so a second visit to the same hospital fails
            // here.
            if(node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Hospital)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var type = args.QueryInt("s");
            var response = new DData();
            var playerData = player.MazeInfo.PlayerData;
            // An "s" value matching none of the cases changes no data but still marks the node
            // used below and returns an empty response.
            switch ((EnumMazeBuildStatus)type)
            {
                case EnumMazeBuildStatus.Revive:
                    var dieList = new List<string>();
                    DData restoreData = null;
                    var key = string.Empty;

                    // Entries other than ShapeSkillRecord are party members keyed by unit id.
                    // Members at HpP 0 or below count as dead, and among the living the lowest HpP
                    // is kept, with the first seen winning a tie because the comparison is strict.
                    foreach (var item in playerData)
                    {
                        if (item.Key == "ShapeSkillRecord")
                            continue;
                        var hpP = (item.Value as DData).QueryFix64("HpP");
                        if (hpP <= 0)
						{
                            dieList.Add(item.Key);
                        }else if(restoreData == null)
						{
                            restoreData = item.Value as DData;
                            key = item.Key;
						}
                        else if(hpP < restoreData.QueryFix64("HpP")){
                            restoreData = item.Value as DData;
                            key = item.Key;
                        }
                    }
                    // A dead member takes priority; the restore candidate is used only when nobody
                    // has fallen.
                    if (dieList.Count != 0)
                    {
                        //有阵亡
                        //复活他
                        using (var mRandom = RandomX.Get(player.MazeInfo.RandomSeed + index + player.MazeInfo.InStorey * 100))
                        {
                            var iid = mRandom.SelectItem(dieList);
                            var data = playerData.QueryData(iid);
                            if(data != null)
                            {
                                response.Set("result", "revive");
                                response.Set("iid", iid);
                                data.SetInt("Hp",data.QueryInt("MaxHp"));
                                data.SetFix64("HpP",1);
                                data.SetInt("SkillP",50);
                                // DieData gives the team slot the unit held when it fell, where 0
                                // means none. The unit returns only if that slot is still empty
                                // and GetSlotMulti reports 0 in Item1.
                                var pos = player.MazeInfo.DieData.QueryInt(iid);
                                var team = player.GetTeam(TeamType.Maze);
                                if (pos != 0 && team != null && team.GetUnit(pos) == null)
                                {
                                    //上单位
                                    var unit = player.GetUnit(long.Parse(iid));
                                    if (unit != null)
                                    {
                                        if(team.GetSlotMulti(0, unit.UnitId).Item1 == 0)
                                        {
                                            team.UnitUp(pos, unit);
                                        }
									}
								}
						    }
                        }
					}
                    else if (restoreData != null)
					{
                        // Nobody is dead, so the weakest living member is restored to full HP and
                        // SkillP 50 instead.
                        response.Set("result", "restore");
                        response.Set("iid", key);
                        restoreData.SetInt("Hp",restoreData.QueryInt("MaxHp"));
                        restoreData.SetFix64("HpP",1);
                        restoreData.SetInt("SkillP",50);
                    }
                    break;
                case EnumMazeBuildStatus.Nitrogen:
                    foreach (var item in playerData)
                    {
                        if (item.Key == "ShapeSkillRecord")
                            continue;
                        var hpP = (item.Value as DData).QueryFix64("HpP");
                        // Dead members are skipped. For example, HpP 0.5 with MaxHp 1000 becomes
                        // 0.8 and Hp 800, while HpP 0.8 would reach 1.1 and is capped at 1.
                        if (hpP > 0)
                        {
                            hpP = hpP + 0.3f;
                            if(hpP > 1)
                            {
                                hpP = 1;
                            }
                            (item.Value as DData).SetInt("Hp", ((item.Value as DData).QueryInt("MaxHp") * hpP).int_value);
                            (item.Value as DData).SetFix64("HpP", hpP);
                        }
                    }
                    break;
                case EnumMazeBuildStatus.Pill:
                    // Refused when the two battle counters sum to exactly 6 or the box count is
                    // exactly 6.
                    if (player.MazeInfo.BattleCount1 + player.MazeInfo.BattleCount2 == 6 || player.MazeInfo.BoxCount == 6)
                    {
                        return ResponseUtil.CommonError(MessageCode.Data_Error);
                    }
                    // The p28 flag lets the pill be taken once; a repeat request fails here before
                    // the node is marked.
                    if(player.MazeInfo.GetBoolean("p28", false))
					{
                        return ResponseUtil.CommonError(MessageCode.Data_Error);
                    }
                    player.MazeInfo.SetBoolean("p28", true);
                    break;
            }
            // Reached only on success, so every earlier error return leaves the node usable.
            node.NodeState = (int)EnumMazeState.Auditing;
            // The edited party data is assigned back through the PlayerData property before
            // logging.
            player.MazeInfo.PlayerData = playerData;
            HA.LogMaze(player.Role, 5, 0, index, (int)EnumMazePointType.Hospital, 0, 0, player.MazeInfo.InStorey, 0, 0, 0);
            return response;
        }
    }
}
