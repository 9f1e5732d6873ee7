/*
 * Routes message 2207 to MailComponentSystem.CMD_MAIL_VERSION with the shared MailComponent
 * instance, the player's role and the request arguments unchanged.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MAIL_VERSION: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return  2207;
        }

        public override ETTask<DData> ProcessCommand(Player player, DData args)
        {
            return MailComponentSystem.CMD_MAIL_VERSION(SingleEntity<MailComponent>.Instance, player.Role, args);
        }
    }
}   
