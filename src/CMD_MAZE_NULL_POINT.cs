/*
 * Resolves a click on an empty maze node (message 9503). While fewer than six battles exist and
 * BattleProb is nonzero, the click may turn the node into a battle, which resets BattleProb to 0
 * and replies b=true. Otherwise BattleProb grows, starting again from 3 after a reset, and the
 * node is closed as Auditing.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_NULL_POINT: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9503;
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
            if (node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.None)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            //没到上限 才能检查是否变成战斗
            if (player.MazeInfo.BattleCount1 + player.MazeInfo.BattleCount2 < 6 && player.MazeInfo.BattleProb != 0)
            {
                var rate = player.MazeInfo.CheckAdjacent(index) ? 5 : 0;
                // The roll is compared with BattleProb plus the adjacency bonus: with BattleProb 3
                // and an adjacent node adding 5, any roll of 8 or less converts the node.
                if(RandomX.I.Next(1, 11) <= player.MazeInfo.BattleProb + rate)
                {
                    node.NodeType = (int)EnumMazePointType.Battle;
                    player.MazeInfo.BattleProb = 0;
                    node.NodeState = (int)EnumMazeState.Pass;
                    // The new battle node is left as Pass and made the current node, ready for
                    // message 9501 to match a team for it.
                    node.BattleLevel = player.MazeInfo.GetBattleLevel();
                    player.MazeInfo.InNode = index;
                    HA.LogMaze(player.Role, 2, node.BattleLevel, index, (int)EnumMazePointType.Battle, 0, 0, player.MazeInfo.InStorey, 0, 0, 0);
                    return new DData("b", true);
                }
            }
            // Right after a battle appears BattleProb is 0, so the next empty click cannot convert
            // and sets it to 3 rather than 1; later clicks add 1 each.
            if (player.MazeInfo.BattleProb == 0)
            {
                player.MazeInfo.BattleProb = 3;
            }
            else
            {
                player.MazeInfo.BattleProb += 1;
            }
            player.MazeInfo.InNode = index;
            node.NodeState = (int)EnumMazeState.Auditing;
            return ResponseUtil.Success;
        }
    }
}
