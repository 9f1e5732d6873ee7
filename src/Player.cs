/*
 * Player root object whose JSON form is the save: Load and Save round-trip it with Newtonsoft, and
 * after loading the links from the role and teams back to the player are restored. Item and
 * diamond calls forward to Role. Running battles are kept by battle type and saved, while a
 * removed battle moves to an unsaved ended map for later team checks. Maze match teams are exposed
 * as a property, so they are written with the save and put back into the shared MatchTeamComponent
 * when read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ETHotfix;
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 玩家。存档就是它的JSON
    /// </summary>
    public class Player
    {
        public long Guid { get; set; }

        public Role Role { get; set; } = new Role();

        public List<Unit> Units { get; set; } = new List<Unit>();

        public Dictionary<TeamType, Team> Teams { get; set; } = new Dictionary<TeamType, Team>();

        public Player()
        {
            // Covers new players; OnDeserialized repeats this and also links each team after
            // loading.
            this.Role.Player = this;
        }

        public static Player Load(string json)
        {
            return JsonConvert.DeserializeObject<Player>(json);
        }

        public string Save()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after Newtonsoft fills the object, pointing Role and every Team back at this
            // player.
            this.Role.Player = this;
            foreach (Team team in this.Teams.Values)
            {
                team.Player = this;
            }
        }

        public Unit GetUnit(long id)
        {
            // First unit with the id, or null.
            return this.Units.Find(unit => unit.Id == id);
        }

        public Team GetTeam(TeamType type)
        {
            // Returns null when the player has no team of that type.
            return this.Teams.GetValue(type);
        }

        public int GetItemNum(int itemId)
        {
            return this.Role.GetItemNum(itemId);
        }

        public void CostItem(int itemId, int num, string reason)
        {
            this.Role.CostItem(itemId, num, reason);
        }

        public bool CheckDiamond(int num)
        {
            return this.Role.CheckDiamond(num);
        }

        public void UseDiamond(int num, string reason)
        {
            this.Role.UseDiamond(num, reason);
        }

        public void GiveBonus(int classId, int amount, string reason, int param1, int param2)
        {
            this.Role.GiveBonus(classId, amount, reason);
        }

        // 进行中的战斗，按战斗类型
        public Dictionary<BattleType, PlayerBattle> Battles { get; set; } = new Dictionary<BattleType, PlayerBattle>();

        public void AddBattle(BattleType type, long seed, TeamType team, bool keepTeam, DData db)
        {
            // Starting a battle replaces any running one of the same type.
            this.Battles[type] = new PlayerBattle { Seed = seed, Team = team, KeepTeam = keepTeam, Db = db };
        }

        public PlayerBattle GetBattle(BattleType type)
        {
            return this.Battles.GetValue(type);
        }

        // 进行中战斗的种子，没有时为0
        public long GetBattleSeed(BattleType type)
        {
            return this.GetBattle(type)?.Seed ?? 0;
        }

        public DData GetBattleDb(BattleType type)
        {
            return this.GetBattle(type)?.Db;
        }

        // 刚结束的战斗，下一场同类战斗开始前仍可取它的阵容校验；不存档
        private readonly Dictionary<BattleType, PlayerBattle> endedBattles = new Dictionary<BattleType, PlayerBattle>();

        public void RemoveBattle(BattleType type)
        {
            // Only a running battle moves to endedBattles, replacing the previous ended one of
            // that type; removing a type with no battle changes nothing.
            if (this.Battles.Remove(type, out PlayerBattle battle))
            {
                this.endedBattles[type] = battle;
            }
        }

        // 要回传校验的出战阵容，没有时为null
        public Team GetBattleTeam(BattleType type)
        {
            // A running battle wins over an ended one, e.g. after RemoveBattle(VoidClash) the
            // ended record still gives its team until AddBattle starts a new one; KeepTeam false
            // or a missing team gives null.
            PlayerBattle battle = this.GetBattle(type) ?? this.endedBattles.GetValue(type);
            return battle != null && battle.KeepTeam ? this.GetTeam(battle.Team) : null;
        }

        public MazeInfo MazeInfo { get; set; } = new MazeInfo();

        /// <summary>
        /// Skipped in JSON because the same nodes are already saved inside MazeInfo.
        /// </summary>
        [JsonIgnore]
        public MazeNodeContainer MazeNodeContainer => this.MazeInfo.Nodes;

        /// <summary>
        /// 迷宫指向的匹配队伍，随存档保存，读档时放回MatchTeamComponent
        /// </summary>
        public MatchTeamEntity[] MatchTeams
        {
            get
            {
                MatchTeamComponent component = SingleComponent<MatchTeamComponent>.Instance;
                // Collects each node's TeamIndex plus BaseTeamIndex; null or unknown indexes drop
                // out, and an index shared by several nodes appears once per node.
                return this.MazeNodeContainer.Values.Select(node => node.TeamIndex).Append(this.MazeInfo.BaseTeamIndex)
                    .Select(index => component.Get(index)).Where(entity => entity != null).ToArray();
            }
            set
            {
                foreach (MatchTeamEntity entity in value)
                {
                    // Entries overwrite by index, so duplicates in the saved array collapse to
                    // one.
                    SingleComponent<MatchTeamComponent>.Instance.Entities[entity.Index] = entity;
                }
            }
        }

        /// <summary>
        /// 已解锁的功能id
        /// </summary>
        public HashSet<int> Unlocks { get; set; } = new HashSet<int>();

        public bool IsUnlock(int functionId)
        {
            // Unlocks is a set, so an id unlocked twice is kept once.
            return this.Unlocks.Contains(functionId);
        }

        /// <summary>
        /// 加count个新单位（品质不记），id返回最后一个的id
        /// </summary>
        public void AddSpecialUnit(ref long id, int unitId, string reason, int type, int count, int quality)
        {
            // Each unit gets a fresh IdGenerater id, e.g. count 3 adds three units and id ends as
            // the third's; with count 0 nothing is added and id keeps its input value.
            for (int i = 0; i < count; i++)
            {
                id = IdGenerater.GenerateId();
                this.Units.Add(new Unit { Id = id, UnitId = unitId, Type = type });
            }
        }
    }
}
