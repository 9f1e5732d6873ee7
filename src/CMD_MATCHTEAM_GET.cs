/*
 * Handles message 3150. It reads the "index" string from the request, looks up that entry in the
 * match-team component, and returns it under the "entity" key.
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MATCHTEAM_GET: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 3150;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            var index = args.QueryString("index");
            var entity = MathTeamSystem.Get(SingleComponent<MatchTeamComponent>.Instance, index);
            var body = new DData();
            body.Set("entity", entity);
            return body;
        }
    }
}
