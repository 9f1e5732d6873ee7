/*
 * Buys one item in a maze secret shop (message 9507). The player must be standing in the shop
 * node, the index must fall inside the shop's item list, and each slot can be bought once per
 * node, tracked by the node's shop flag. Diamonds are checked before the flag and spent after it
 * is set, then the item's bonuses are granted and the purchase is logged.
 */
using System.Linq;
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_SHOP_BUY : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9507;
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
            if (node == null || node.NodeState == (int)EnumMazeState.Auditing || node.NodeType != (int)EnumMazePointType.Shop)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            // Buying requires the shop to have been entered first with message 9506, which sets
            // InNode to this node.
            if (player.MazeInfo.InNode != id)
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            var itemIndex = args.QueryInt("index");
            var shopData = player.MazeInfo.GetShopData();
            if (shopData == null || itemIndex < 0 || itemIndex >= shopData.Count())
            {
                return ResponseUtil.CommonError(MessageCode.Data_Error);
            }
            // The slot indexes the list from GetShopData, and the config id found there fixes both
            // the price and the bonuses.
            var itemConfigId = shopData[itemIndex];
            var config = MazeSecretShopConfigCategory.Instance.Get(itemConfigId);
            if (config == null)
            {
                return ResponseUtil.CommonError(string.Empty);
            }
            if (!player.CheckDiamond(config.CostCount))
            {
                return ResponseUtil.CommonError(MessageCode.NotEnough_Diamond);
            }
            if (node.CheckShopFlag(itemIndex))
            {
                return ResponseUtil.CommonError(MessageCode.Activity_Shopout);
            }
            // Once set, a repeated request for the same slot on this node fails with
            // Activity_Shopout.
            node.SetShopFlag(itemIndex, true);
            // An item with a cost of zero skips the spend step.
            if (config.CostCount > 0)
            {
                player.UseDiamond(config.CostCount, "迷宫");
            }
            var list = config.GetBonusInfos();
            if(list?.Count > 0)
            {
                for (int i = 0,len = list.Count; i < len; i++)
                {
                    player.GiveBonus(list[i].ClassId, list[i].Amount, "迷宫", 0, 0);
                }
            }
            HA.LogMaze(player.Role, 7, 0, id, (int)EnumMazePointType.Shop, 0, 0, player.MazeInfo.InStorey, 0, itemConfigId, 0);
            return ResponseUtil.Success;
        }
    }
}
