/*
 * Routes message 2202 to MailComponentSystem.CMD_MAIL_REFRESH with the shared MailComponent
 * instance, the player's role and the request arguments unchanged.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAIL_REFRESH: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 2202;
        }

        public override ETTask<DData> ProcessCommand(Player player, DData args)
        {
            return MailComponentSystem.CMD_MAIL_REFRESH(SingleEntity<MailComponent>.Instance, player.Role, args);
        }
    }
}   
