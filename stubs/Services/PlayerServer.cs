// Stand-in for the player server, reached through Api.Player; keeps its state in memory in this process.
// It answers from the players of this zone in PlayerComponent.
using ETModel;

namespace ETHotfix
{
    public class PlayerServer
    {
        /// <summary>
        /// uid玩家的阵容快照，找不到玩家或阵容时为null
        /// </summary>
        public ETTask<TeamData> GetTeamAsync(long uid, TeamType type)
        {
            foreach (Player player in SingleComponent<PlayerComponent>.Instance.Players.Values)
            {
                Team team = player.GetTeam(type);
                if (player.Guid.UID() == uid && team != null)
                {
                    return ETTask<TeamData>.FromResult(TeamData.Create(team));
                }
            }
            return ETTask<TeamData>.FromResult(null);
        }
    }
}
