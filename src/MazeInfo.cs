/*
 * Per-player maze state saved with the player: the node map, current storey and node, battle and
 * box counters, pub unit stats, per-unit hp, gathered rewards and flags. Nodes sit in a line by
 * index, so reachability and adjacency checks only compare indexes. MazeInfoSystem.RefreshData
 * resets it, and the open window is measured from RefreshTime with DateMgr.
 */
using System;
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 玩家的迷宫，存在玩家存档里。点按序号排成一行，序号差1的点相邻
    /// </summary>
    public class MazeInfo
    {
        public MazeNodeContainer Nodes { get; set; } = new MazeNodeContainer();

        /// <summary>
        /// 刷新那天的0点，迷宫开放两天
        /// </summary>
        public long RefreshTime { get; set; }

        public long RandomSeed { get; set; }

        public int InStorey { get; set; }

        public int InNode { get; set; }

        public int BattleCount1 { get; set; }

        public int BattleCount2 { get; set; }

        public int BoxCount { get; set; }

        /// <summary>
        /// 空点变战斗的概率（十分之几）
        /// </summary>
        public int BattleProb { get; set; }

        public int BattleBuffCount { get; set; }

        public long MaxPower { get; set; }

        public string BaseTeamIndex { get; set; }

        public int PubQulity { get; set; }

        public int PubLevel { get; set; }

        public int PubAwakenLevel { get; set; }

        /// <summary>
        /// 迷宫队伍的单位id => Hp, MaxHp, HpP, SkillP
        /// </summary>
        public DData PlayerData { get; set; } = new DData();

        /// <summary>
        /// 阵亡单位id => 阵亡前的站位
        /// </summary>
        public DData DieData { get; set; } = new DData();

        /// <summary>
        /// 酒馆单位：3*(层-1)+序号+1 => {"id": 单位配置id}
        /// </summary>
        public DData UnitData { get; set; } = new DData();

        public DData NoBattleData { get; set; } = new DData();

        /// <summary>
        /// 已得的奖励：物品id => 数量
        /// </summary>
        public DData RewardData { get; set; } = new DData();

        /// <summary>
        /// 商店的商品配置id
        /// </summary>
        public List<int> ShopData { get; set; } = new List<int>();

        public DData Flags { get; set; } = new DData();

        public bool CheckTimeOver()
        {
            // Closes exactly two days after RefreshTime; with RefreshTime T, Now equal to T + 2 *
            // DayTime already counts as over.
            return DateMgr.Game.Now >= this.RefreshTime + 2 * DateMgr.DayTime;
        }

        /// <summary>
        /// 走过的点、当前点和它的相邻点可以点
        /// </summary>
        public bool CheckCanClick(int index)
        {
            MazeNodeEns node = this.Nodes.GetNode(index);
            // A missing node is never clickable; otherwise any node not in NotPass qualifies, and
            // NotPass nodes need an index within one of InNode, e.g. InNode 4 allows 3, 4 and 5.
            return node != null && (node.NodeState != (int)EnumMazeState.NotPass || Math.Abs(index - this.InNode) <= 1);
        }

        /// <summary>
        /// 是否挨着战斗点
        /// </summary>
        public bool CheckAdjacent(int index)
        {
            // Index 0 or past the last node gives null and is skipped, so end nodes check only one
            // neighbour; the node itself is not checked.
            foreach (MazeNodeEns node in new[] { this.Nodes.GetNode(index - 1), this.Nodes.GetNode(index + 1) })
            {
                if (node != null && (node.NodeType == (int)EnumMazePointType.Battle || node.NodeType == (int)EnumMazePointType.Boss))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 前三场为1级，之后为2级
        /// </summary>
        public int GetBattleLevel()
        {
            // BattleCount1 of 0, 1 or 2 gives level 1; 3 or more gives 2.
            return this.BattleCount1 < 3 ? 1 : 2;
        }

        public List<int> GetShopData()
        {
            // Returns the stored list itself, so a caller's changes alter the saved shop.
            return this.ShopData;
        }

        public void AddRewardData(List<BonusInfo> list)
        {
            foreach (BonusInfo info in list)
            {
                this.RewardData.AddInt(info.ClassId.ToString(), info.Amount);
            }
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            // Flags live in the Flags DData, which RefreshData replaces, so every flag resets with
            // a new maze.
            return this.Flags.QueryBoolean(key, defaultValue);
        }

        public void SetBoolean(string key, bool value)
        {
            this.Flags.SetBoolean(key, value);
        }
    }
}
