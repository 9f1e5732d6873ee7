/*
 * Starts the maze (message 9500) for players with the maze function unlocked, regenerating the
 * maze data only once at least two days have passed since RefreshTime.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAZE_START: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  9500;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            if (!player.IsUnlock((int)UnlockType.Functions.Maze))
            {
                return ResponseUtil.CommonError(MessageCode.Unlock_Function);
            }
            var serverDay = DateMgr.Game.GetDayStartTime();
            //如果在2天内 则不刷新
            if (serverDay < player.MazeInfo.RefreshTime + 2 * DateMgr.DayTime)
            {
                return ResponseUtil.Success;
            }
            await player.MazeInfo.RefreshData(player);
            HA.LogMaze(player.Role, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0);
            return ResponseUtil.Success;
        }
    }
}
