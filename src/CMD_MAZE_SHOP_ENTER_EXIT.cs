/*
 * Toggles the player in and out of a shop node (message 9506). A call from another node marks the
 * shop Pass and makes it current; a call while already on it closes the shop as Auditing, after
 * which later enter or buy requests for it fail the state check.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_SHOP_ENTER_EXIT: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9506;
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
            if (node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Shop)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            if (player.MazeInfo.InNode != index)
            {
                node.NodeState = (int)EnumMazeState.Pass;
                player.MazeInfo.InNode = index;
            }
            else
            {
                // InNode still points at the shop after leaving it.
                node.NodeState = (int)EnumMazeState.Auditing;
            }
            return ResponseUtil.Success;
        }
    }
}
