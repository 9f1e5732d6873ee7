/*
 * Lets the player take one of three pub units on a pub node (message 9509). The chosen slot maps
 * to a key in MazeInfo.UnitData, the unit is added as a Pub-type special unit with the pub
 * quality, and it then gets the maze's pub level and awaken level. The node is closed as Auditing,
 * so a second pick on the same node is rejected by the state check.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_PUB_GET: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9509;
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
            if (node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Pub)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var itemIndex = args.QueryInt("index");
            if (itemIndex < 0 || itemIndex >= 3)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            //获取 具体的id
            var key = 3 * (player.MazeInfo.InStorey - 1) + itemIndex + 1;
            var unitData = player.MazeInfo.UnitData.QueryData(key.ToString());
            if (unitData == null)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var unitId = unitData.QueryInt("id");
            var config = UnitConfigCategory.Instance.Get(unitId);
            if(config == null)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            // tempid is passed by ref and then looked up, so it carries the id of the unit just
            // added.
            long tempid = 0;
            player.AddSpecialUnit(ref tempid, unitId, "迷宫", (int)EnumTeamCrystalType.Pub, 1, player.MazeInfo.PubQulity);
            var pubUnit = player.GetUnit(tempid);
            // Level and awaken are set only when the fetched unit exists and is of Pub type;
            // otherwise the unit keeps what AddSpecialUnit gave it.
            if(pubUnit != null && pubUnit.Type == (int)EnumTeamCrystalType.Pub) 
			{
                pubUnit.Level = player.MazeInfo.PubLevel;
                pubUnit.Awaken = player.MazeInfo.PubAwakenLevel;
            }
            node.NodeState = (int)EnumMazeState.Auditing;
            HA.LogMaze(player.Role, 8, 0, id, (int)EnumMazePointType.Pub, 0, 0, player.MazeInfo.InStorey, 0, 0, unitId);
            return ResponseUtil.Success;
        }
    }
}
