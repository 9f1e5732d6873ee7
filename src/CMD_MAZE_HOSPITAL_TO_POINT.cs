/*
 * Handles a click on a hospital node in the maze (message 9514). After the time-over and click
 * checks, the player is moved onto the node when it is still unpassed, or when six boxes are open
 * and the player stands elsewhere, and the node is then marked Pass.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_HOSPITAL_TO_POINT : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9514;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (player.MazeInfo.CheckTimeOver())
            {
                return ResponseUtil.CommonError("MazeTimeOver");
            }
            var id = args.QueryInt("id");
            if (!player.MazeInfo.CheckCanClick(id))
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var node = player.MazeNodeContainer.GetNode(id);
            // Auditing is the closed state in these maze handlers: the empty-node, pub-pick,
            // reward and shop-exit handlers set it once a node is used up.
            if(node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Hospital)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            //先查找未通过的位置查看是不是都已经通过了 如果通过了 再看看是否开启宝箱模式
            if (node.NodeState == (int)EnumMazeState.NotPass)
            {
                player.MazeInfo.InNode = id;
            }
            else if(player.MazeInfo.BoxCount == 6 && player.MazeInfo.InNode != id)
            {
                player.MazeInfo.InNode = id;
            }
            node.NodeState = (int)EnumMazeState.Pass;
            return ResponseUtil.Success;
        }
    }
}
