/*
 * Routes message 2206 to MailComponentSystem.CMD_MAIL_ATTACHEDALL, passing the shared
 * MailComponent instance, the player's role and the unchanged request arguments.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAIL_ATTACHEDALL: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  2206;
        }

        public override ETTask<DData> ProcessCommand(Player player, DData args)
        {
            return MailComponentSystem.CMD_MAIL_ATTACHEDALL(SingleEntity<MailComponent>.Instance, player.Role, args);
        }
    }
}   
