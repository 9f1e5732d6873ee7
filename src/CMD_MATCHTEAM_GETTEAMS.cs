/*
 * Answers message 3152 by resolving a list of team indexes against the shared MatchTeamComponent
 * and returning the result under the key "teams".
 */
using ETModel;

namespace ETHotfix
{
    public class CMD_MATCHTEAM_GETTEAMS: RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 3152;
        }

        public override async ETTask<DData> ProcessCommand(Player player, DData args)
        {

            var indexs = args.QueryStringList("indexs");
            var teams = MathTeamSystem.GetTeams(SingleComponent<MatchTeamComponent>.Instance, indexs);
            // A null or empty result is answered with a common error carrying an empty message,
            // not with an empty list.
            if (teams == null || teams.Count <= 0)
            {
                return ResponseUtil.CommonError(string.Empty);
            }
            var body = new DData();
            body.Set("teams", teams);
            return body;
        }
    }
}
