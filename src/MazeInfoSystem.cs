/*
 * Rebuilds a player's maze for a new run: resets counters and per-run data, lays out one storey
 * from a fixed node pattern, and seeds hp for each unit of the maze team. It stocks the shop with
 * every secret-shop config and the pub with random unit configs, stores a snapshot of the team as
 * a match team, and registers the player in PlayerComponent.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public static class MazeInfoSystem
    {
        /// <summary>
        /// 每层的点，按序号
        /// </summary>
        private static readonly EnumMazePointType[] layout =
        {
            EnumMazePointType.None, EnumMazePointType.Reward, EnumMazePointType.Hospital, EnumMazePointType.None, EnumMazePointType.Shop,
            EnumMazePointType.Reward, EnumMazePointType.Pub, EnumMazePointType.None, EnumMazePointType.Reward, EnumMazePointType.Reward,
            EnumMazePointType.None, EnumMazePointType.Reward, EnumMazePointType.Reward, EnumMazePointType.None, EnumMazePointType.Boss,
        };

        /// <summary>
        /// 新建迷宫：第1层、点、迷宫队伍的血量、商店、酒馆，参考队伍存入匹配库，玩家进入本区匹配
        /// </summary>
        public static ETTask RefreshData(this MazeInfo self, Player player)
        {
            // The player must already have a Maze team; a missing one gives null and the unit loop
            // below throws.
            Team team = player.GetTeam(TeamType.Maze);
            self.RefreshTime = DateMgr.Game.GetDayStartTime();
            self.RandomSeed = RandomX.I.Next(1, int.MaxValue);
            self.InStorey = 1;
            // InNode 0 with every node NotPass means CheckCanClick allows only node 1 until
            // something is passed.
            self.InNode = self.BattleCount1 = self.BattleCount2 = self.BoxCount = self.BattleProb = self.BattleBuffCount = 0;
            self.DieData = new DData();
            self.NoBattleData = new DData();
            self.RewardData = new DData();
            self.Flags = new DData();
            self.Nodes = new MazeNodeContainer();
            for (int i = 0; i < layout.Length; i++)
            {
                string index = (i + 1).ToString();
                // Entry i becomes node key i + 1, so the pattern's Pub is node 7 and its Boss node
                // 15; only the Boss gets BattleLevel 2.
                self.Nodes[index] = new MazeNodeEns { Index = index, NodeType = (int)layout[i], BattleLevel = layout[i] == EnumMazePointType.Boss ? 2 : 0 };
            }
            self.PlayerData = new DData();
            self.PubLevel = self.PubAwakenLevel = 0;
            foreach (Unit unit in team.GetUnits())
            {
                // Every unit starts at full hp, with HpP one and SkillP zero.
                self.PlayerData.SetData(unit.Id.ToString(), new DData("Hp", unit.MaxHp, "MaxHp", unit.MaxHp, "HpP", Fix64.one, "SkillP", 0));
                // Pub level and awaken level take the team's highest, e.g. units at levels 30 and
                // 45 give 45.
                self.PubLevel = Math.Max(self.PubLevel, unit.Level);
                self.PubAwakenLevel = Math.Max(self.PubAwakenLevel, unit.Awaken);
            }
            self.ShopData = MazeSecretShopConfigCategory.Instance.GetAll().ConvertAll(config => config.Id);
            self.UnitData = new DData();
            List<UnitConfig> pub = RandomX.I.SelectItems(UnitConfigCategory.Instance.GetAll(), 3);
            // Keys run from 1 to pub.Count, matching the 3 * (storey - 1) + n + 1 rule for storey
            // 1.
            for (int i = 0; i < pub.Count; i++)
            {
                self.UnitData.SetData((i + 1).ToString(), new DData("id", pub[i].Id));
            }
            TeamData baseTeam = TeamData.Create(team);
            self.MaxPower = baseTeam.GetTempTeamPower();
            // The snapshot's index is kept in BaseTeamIndex, so Player.MatchTeams saves this team
            // with the player.
            self.BaseTeamIndex = SingleComponent<MatchTeamComponent>.Instance.Add(baseTeam).Index;
            // Indexing replaces any earlier entry for this guid.
            SingleComponent<PlayerComponent>.Instance.Players[player.Guid] = player;
            return ETTask.CompletedTask;
        }
    }
}
