/*
 * Drives the maze commands on a loaded test player: 9500 starts or resumes the maze, 9503 to 9509,
 * 9514 and 9515 act on nodes, and 9501 with 3150 to 3152 match and look up opponent teams. Start
 * runs 9500 first; tests then set MazeInfo fields such as InNode, BattleProb and BoxCount directly
 * to place the player before a command. The matching test writes process-wide state, the
 * PlayerComponent players, the MatchTeamComponent entities and
 * CommonConfig.MazeBattlePlayerProb[0], leaving the extra player registered and the probability at
 * 0.
 */
using ETModel;
using Xunit;

namespace Tests
{
    public class MazeTests
    {
        private static Player Start()
        {
            Player player = TestPlayer.Load();
            TestPlayer.Run(player, "9500");
            return player;
        }

        private static string Err(Player player, string command, string json)
        {
            return TestPlayer.Run(player, command, json).QueryString("err");
        }

        private static DData Unit(Player player, string id)
        {
            return player.MazeInfo.PlayerData.QueryData(id);
        }

        [Fact]
        public void StartNeedsTheMazeUnlockedAndBuildsOnceInTwoDays()
        {
            Player locked = TestPlayer.Load();
            // Clearing Unlocks makes 9500 answer Unlock_Function.
            locked.Unlocks.Clear();
            Assert.Equal("Unlock_Function", Err(locked, "9500", "{}"));

            Player player = Start();
            MazeInfo maze = player.MazeInfo;
            // A fresh start is expected to build 15 nodes, data for 4 player units, 3 pub units
            // and a MaxPower of 27300.
            Assert.Equal(15, player.MazeNodeContainer.Count);
            Assert.Equal(4, maze.PlayerData.Count);
            Assert.Equal(27300, maze.MaxPower);
            Assert.Equal(3, maze.UnitData.Count);
            long seed = maze.RandomSeed;
            // After a save and reload, running 9500 again must keep the same RandomSeed, showing
            // the maze was kept rather than rebuilt, and node 3 is still a Hospital.
            player = Player.Load(player.Save());
            TestPlayer.Run(player, "9500");
            Assert.Equal(seed, player.MazeInfo.RandomSeed);
            Assert.Equal(EnumMazePointType.Hospital, (EnumMazePointType)player.MazeNodeContainer.GetNode(3).NodeType);
        }

        [Fact]
        public void PointsCheckTimeClickAndNodeType()
        {
            // 9503 before any start gives MazeTimeOver; after a start, reward on nodes 6 and 1 and
            // matching on node 1 give Data_Error.
            Assert.Equal("MazeTimeOver", Err(TestPlayer.Load(), "9503", "{\"id\":\"1\"}"));
            Player player = Start();
            Assert.Equal("Data_Error", Err(player, "9504", "{\"id\":\"6\"}"));
            Assert.Equal("Data_Error", Err(player, "9504", "{\"id\":\"1\"}"));
            Assert.Equal("Data_Error", Err(player, "9501", "{\"id\":\"1\"}"));
        }

        [Fact]
        public void NullPointTurnsIntoBattleByProb()
        {
            Player player = Start();
            // Entering empty node 1 returns an empty response, leaves BattleProb at 3 and marks
            // the node Auditing; with BattleProb 10, node 4 becomes a Battle, the response flag b
            // is true and the probability resets to 0.
            Assert.Equal(0, TestPlayer.Run(player, "9503", "{\"id\":\"1\"}").Count);
            Assert.Equal(3, player.MazeInfo.BattleProb);
            Assert.Equal((int)EnumMazeState.Auditing, player.MazeNodeContainer.GetNode(1).NodeState);

            player.MazeInfo.InNode = 4;
            player.MazeInfo.BattleProb = 10;
            Assert.True(TestPlayer.Run(player, "9503", "{\"id\":\"4\"}").QueryBoolean("b"));
            Assert.Equal((int)EnumMazePointType.Battle, player.MazeNodeContainer.GetNode(4).NodeType);
            Assert.Equal(0, player.MazeInfo.BattleProb);
        }

        [Fact]
        public void RewardGivesBonusAndTheSixthOpensAllBoxes()
        {
            Player player = Start();
            // Placed at node 1, claiming node 2 gives 5 of item 1001, 105 from the loaded 100.
            player.MazeInfo.InNode = 1;
            Assert.Equal(5, TestPlayer.Run(player, "9504", "{\"id\":\"2\"}").QueryData("bonus").QueryInt("1001"));
            Assert.Equal(105, player.GetItemNum(1001));

            // BoxCount 5 makes the claim at node 6 the sixth box; it is expected to set
            // BattleCount1 plus BattleCount2 to 5, reveal node 14 and pass node 15.
            player.MazeInfo.BoxCount = 5;
            player.MazeInfo.InNode = 6;
            TestPlayer.Run(player, "9504", "{\"id\":\"6\"}");
            Assert.Equal(5, player.MazeInfo.BattleCount1 + player.MazeInfo.BattleCount2);
            Assert.Equal((int)EnumMazeState.Reveal, player.MazeNodeContainer.GetNode(14).NodeState);
            Assert.Equal((int)EnumMazeState.Pass, player.MazeNodeContainer.GetNode(15).NodeState);
        }

        [Fact]
        public void HospitalRevivesHealsAndGivesOnePill()
        {
            Player player = Start();
            player.MazeInfo.InNode = 2;
            // 9514 moves the player from node 2 to node 3, the hospital.
            TestPlayer.Run(player, "9514", "{\"id\":3}");
            Assert.Equal(3, player.MazeInfo.InNode);
            // Unit 2 is made dead in three places at once, HpP 0, a DieData entry and no maze team
            // slot, before service 1 puts it back into slot 2.
            Unit(player, "2").SetFix64("HpP", 0);
            player.MazeInfo.DieData.SetInt("2", 2);
            player.GetTeam(TeamType.Maze).Slots.Remove(2);
            Assert.Equal("revive", TestPlayer.Run(player, "9505", "{\"id\":\"3\",\"s\":1}").QueryString("result"));
            Assert.Equal(2, player.GetTeam(TeamType.Maze).GetUnit(2).Id);
            // A second service right after is refused; the later services work because the test
            // resets the node to Pass before each one.
            Assert.Equal("Data_Error", Err(player, "9505", "{\"id\":\"3\",\"s\":2}"));

            MazeNodeEns node = player.MazeNodeContainer.GetNode(3);
            node.NodeState = (int)EnumMazeState.Pass;
            Unit(player, "1").SetFix64("HpP", 0.5f);
            TestPlayer.Run(player, "9505", "{\"id\":\"3\",\"s\":2}");
            // Service 2 at HpP 0.5 is expected to bring unit 1 to Hp 8000.
            Assert.Equal(8000, Unit(player, "1").QueryInt("Hp"));

            node.NodeState = (int)EnumMazeState.Pass;
            TestPlayer.Run(player, "9505", "{\"id\":\"3\",\"s\":3}");
            node.NodeState = (int)EnumMazeState.Pass;
            // Service 3 works once; the repeat is refused and leaves the node in Pass.
            Assert.Equal("Data_Error", Err(player, "9505", "{\"id\":\"3\",\"s\":3}"));
            Assert.Equal((int)EnumMazeState.Pass, node.NodeState);
        }

        [Fact]
        public void ReviveCostsItem1298()
        {
            Player player = Start();
            Unit(player, "3").SetFix64("HpP", 0);
            // Reviving unit 3 at HpP 0 spends one of the two 1298 items and gives Hp 4000; once
            // the last item is spent the command gives NotEnough_Item.
            Assert.Equal(0, TestPlayer.Run(player, "9515", "{}").Count);
            Assert.Equal(1, player.GetItemNum(1298));
            Assert.Equal(4000, Unit(player, "3").QueryInt("Hp"));
            player.CostItem(1298, 1, "test");
            Assert.Equal("NotEnough_Item", Err(player, "9515", "{}"));
        }

        [Fact]
        public void ShopSellsEachItemOnceForDiamonds()
        {
            Player player = Start();
            player.MazeInfo.InNode = 4;
            // 9506 opens the shop at node 5 before 9507 buys; buying index 0 leaves 450 diamonds.
            TestPlayer.Run(player, "9506", "{\"id\":\"5\"}");
            Assert.Equal(0, TestPlayer.Run(player, "9507", "{\"id\":5,\"index\":0}").Count);
            Assert.Equal(450, player.Role.Diamond);
            // Each index sells once: a rebuy is Activity_Shopout, too few diamonds is
            // NotEnough_Diamond, and index 2 after reopening the shop is Data_Error.
            Assert.Equal("Activity_Shopout", Err(player, "9507", "{\"id\":5,\"index\":0}"));
            player.Role.Diamond = 10;
            Assert.Equal("NotEnough_Diamond", Err(player, "9507", "{\"id\":5,\"index\":1}"));
            TestPlayer.Run(player, "9506", "{\"id\":\"5\"}");
            Assert.Equal("Data_Error", Err(player, "9507", "{\"id\":5,\"index\":2}"));
        }

        [Fact]
        public void PubGivesItsUnitAtThePubLevel()
        {
            Player player = Start();
            player.MazeInfo.InNode = 6;
            TestPlayer.Run(player, "9508", "{\"id\":\"7\"}");
            // Pub index 1 hires the unit stored under key "2" of UnitData, as type Pub at level
            // 10, and it is expected under key 4 of Units; hiring again is refused.
            Assert.Equal(0, TestPlayer.Run(player, "9509", "{\"id\":7,\"index\":1}").Count);
            Unit unit = player.Units[4];
            Assert.Equal(player.MazeInfo.UnitData.QueryData("2").QueryInt("id"), unit.UnitId);
            Assert.Equal((int)EnumTeamCrystalType.Pub, unit.Type);
            Assert.Equal(10, unit.Level);
            Assert.Equal("Data_Error", Err(player, "9509", "{\"id\":7,\"index\":1}"));
        }

        [Fact]
        public void MatchTeamFindsAPlayerOrARobotAndTheTeamsCanBeAskedAgain()
        {
            // A second player is made by replacing 10001 with 10002 in the saved text and added to
            // PlayerComponent, which PlayerServer.GetTeamAsync searches for teams.
            Player other = Player.Load(TestPlayer.Load().Save().Replace("10001", "10002"));
            SingleComponent<PlayerComponent>.Instance.Players[other.Guid] = other;
            Player player = Start();
            // With the player probability at 100, node 15 matches the other player's real team of
            // power 22200, without the IsRobot mark.
            CommonConfig.MazeBattlePlayerProb[0] = 100;
            DData real = TestPlayer.Run(player, "9501", "{\"id\":\"15\"}").QueryData("team");
            Assert.Equal(22200, real.QueryLong("power"));
            Assert.False(real.Contains("IsRobot"));

            // 下次启动读档：匹配队伍随存档回来
            string save = player.Save();
            // The match entities are cleared before reloading, so the same team can only come back
            // from the save.
            SingleComponent<MatchTeamComponent>.Instance.Entities.Clear();
            player = Player.Load(save);
            Assert.Equal(real.ToString(), TestPlayer.Run(player, "9501", "{\"id\":\"15\"}").QueryData("team").ToString());

            // At probability 0, a level-1 battle on node 4 gets a robot team of 4 units whose
            // index is also stored on the node.
            CommonConfig.MazeBattlePlayerProb[0] = 0;
            MazeNodeEns node = player.MazeNodeContainer.GetNode(4);
            node.NodeType = (int)EnumMazePointType.Battle;
            node.BattleLevel = 1;
            DData robot = TestPlayer.Run(player, "9501", "{\"id\":\"4\"}").QueryData("team");
            Assert.True(robot.QueryBoolean("IsRobot"));
            Assert.Equal(4, robot.QueryData("units").Count);
            string index = robot.QueryString("index");
            Assert.Equal(index, node.TeamIndex);

            // 3150 and 3151 look the robot up by index, 3151 returning the very same DData object;
            // 3152 skips unknown indexes, and with only unknown ones the err field is an empty
            // string.
            Assert.NotNull(TestPlayer.Run(player, "3150", "{\"index\":\"" + index + "\"}").Query<MatchTeamEntity>("entity"));
            Assert.Same(robot, TestPlayer.Run(player, "3151", "{\"index\":\"" + index + "\"}").QueryData("team"));
            Assert.Single(TestPlayer.Run(player, "3152", "{\"indexs\":[\"" + index + "\",\"x\"]}").Query<System.Collections.IList>("teams"));
            Assert.Equal("", Err(player, "3152", "{\"indexs\":[\"x\"]}"));
        }
    }
}
