/*
 * Base for client commands: each subclass gives its message id and overrides either the
 * player-level or the role-level handler. A role handler left unoverridden answers with a
 * Data_Error response.
 */
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 客户端命令。服务器按消息号找到命令，用玩家调用ProcessCommand(Player, DData)；
    /// 只写了角色形式的命令由默认实现转给ProcessCommand(Role, DData)
    /// </summary>
    public abstract class RoleCommand
    {
        public abstract ushort GetMsgID();

        public virtual ETTask<DData> ProcessCommand(Player player, DData args)
        {
            return this.ProcessCommand(player.Role, args);
        }

        public virtual ETTask<DData> ProcessCommand(Role role, DData args)
        {
            // Reached only when a subclass overrides neither handler.
            return ETTask<DData>.FromResult(ResponseUtil.CommonError(MessageCode.Data_Error));
        }
    }
}
