/*
 * Answers message 3151 by looking up one matched team by its string index in the shared
 * MatchTeamComponent and returning whatever GetTeam gives under the key "team".
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MATCHTEAM_GETTEAM: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 3151;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {
            var index = args.QueryString("index");
            var team = MathTeamSystem.GetTeam(SingleComponent<MatchTeamComponent>.Instance, index);
            var body = new DData();
            body.SetData("team",team);
            return body;
        }
    }
}
