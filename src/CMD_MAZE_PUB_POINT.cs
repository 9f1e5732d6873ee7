/*
 * Enters a pub node (message 9508): after the time-over and click checks it makes the node current
 * and marks it Pass, leaving it open for the pick made by message 9509.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_PUB_POINT: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9508;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (player.MazeInfo.CheckTimeOver())
            {
                return ResponseUtil.CommonError("MazeTimeOver");
            }
            var id = args.QueryString("id");
            // int.Parse throws on a non-numeric id before any click or node check runs.
            var index = int.Parse(id);
            if (!player.MazeInfo.CheckCanClick(index))
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var node = player.MazeNodeContainer.GetNode(id);
            if (node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Pub)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            player.MazeInfo.InNode = index;
            node.NodeState = (int)EnumMazeState.Pass;
            return ResponseUtil.Success;
        }
    }
}
