/*
 * Keeps the zone's players keyed by guid. It picks one random other player whose Normal team power
 * falls in an inclusive range, and returns that player as a rank record holding only the guid.
 */
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 本区的玩家：guid => 玩家
    /// </summary>
    public class PlayerComponent
    {
        public Dictionary<long, Player> Players { get; } = new Dictionary<long, Player>();

        /// <summary>
        /// 随机找一个普通阵容战力在[minPower, maxPower]内的其他玩家，没有时为null
        /// </summary>
        public ETTask<RankRecord> QueryZonePlayerByPower(long minPower, long maxPower, long excludeGuid)
        {
            List<Player> list = new List<Player>();
            foreach (Player player in this.Players.Values)
            {
                // A player without a Normal team counts as power 0, so such players match only
                // when minPower is 0 or below.
                long power = player.GetTeam(TeamType.Normal)?.GetPower() ?? 0;
                if (player.Guid != excludeGuid && power >= minPower && power <= maxPower)
                {
                    list.Add(player);
                }
            }
            // The task is already completed when returned. With no candidates the result is null;
            // otherwise RandomX.I picks one candidate with equal chance.
            return ETTask<RankRecord>.FromResult(list.Count == 0 ? null : new RankRecord { Guid = RandomX.I.SelectItem(list).Guid });
        }
    }
}
