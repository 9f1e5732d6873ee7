/*
 * Extensions that store teams in MatchTeamComponent under fresh string ids and look them up again;
 * lookups treat a null or unknown index as absent instead of throwing.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public static class MathTeamSystem
    {
        /// <summary>
        /// 存入队伍，队伍里记下自己的索引"index"
        /// </summary>
        public static MatchTeamEntity Add(this MatchTeamComponent self, TeamData team)
        {
            // Indexes come from IdGenerater, so each Add gets a new key and does not overwrite
            // another team.
            MatchTeamEntity entity = new MatchTeamEntity { Index = IdGenerater.GenerateId().ToString(), Team = team };
            team.Set("index", entity.Index);
            self.Entities[entity.Index] = entity;
            return entity;
        }

        public static MatchTeamEntity Get(this MatchTeamComponent self, string index)
        {
            return index != null && self.Entities.TryGetValue(index, out MatchTeamEntity entity) ? entity : null;
        }

        public static TeamData GetTeam(this MatchTeamComponent self, string index)
        {
            return self.Get(index)?.Team;
        }

        public static List<TeamData> GetTeams(this MatchTeamComponent self, List<string> indexs)
        {
            List<TeamData> teams = new List<TeamData>();
            // A null list gives an empty result and unknown indexes are dropped, so the output can
            // be shorter than the input.
            foreach (string index in indexs ?? new List<string>())
            {
                TeamData team = self.GetTeam(index);
                if (team != null)
                {
                    teams.Add(team);
                }
            }
            return teams;
        }
    }
}
