// Stand-in for the battle engine: one skill of a unit, its state, events and releases.
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;
using Newtonsoft.Json;

namespace ETHotfix
{
    public class SkillData
    {
        public SkillConfig Config { get; set; }
        public int SkillCount { get; set; }
        public bool IsSingleSkill { get; set; }
        public Fix64 Area { get; set; }
        public Fix3 Forward { get; set; }
        public bool IsRelease { get; set; }
        public bool IsRelative { get; set; }

        // 召唤中
        public bool InSummon { get; set; }
        public Fix64 LastReleaseTime { get; set; }

        [JsonIgnore]
        public BaseBattleField BattleField { get; private set; }

        [JsonIgnore]
        public SubUnit Unit { get; private set; }

        [JsonIgnore]
        public ASelector Selector { get; private set; }

        [JsonIgnore]
        public ATrigger Trigger { get; private set; }

        public long ReleaseID { get; private set; }
        public long CurrentReleaseID { get; set; }
        public SkillComponent SkillComponent { get; } = new SkillComponent();

        [JsonIgnore]
        public SkillDeployer Deployer { get; }

        [JsonIgnore]
        public ETRuntimeTree Tree { get; }

        [JsonIgnore]
        public List<NPImpactData> Nodes { get; } = new List<NPImpactData>();

        private readonly Dictionary<string, List<Delegate>> events = new Dictionary<string, List<Delegate>>();

        public SkillData()
        {
            this.Deployer = new SkillDeployer(this);
            this.Tree = new ETRuntimeTree(this);
        }

        public void Init(BaseBattleField field, SubUnit unit, ASelector selector, ATrigger trigger)
        {
            this.BattleField = field;
            this.Unit = unit;
            this.Selector = selector;
            this.Trigger = trigger;
            this.ReleaseID = field.IDGenerater.Get();
            this.CurrentReleaseID = this.ReleaseID;
            this.Deployer.CreateReleaseData(this.ReleaseID, 0, unit);
        }

        public long UnitIID => this.Unit.Id;
        public int SkillID => this.Config.Id;
        public DData Other => this.Config.Other;

        public Fix64 CDPercent
        {
            get
            {
                if (this.Config.CoolTime <= Fix64.zero)
                {
                    return Fix64.one;
                }
                Fix64 percent = (this.BattleField.FrameTimer.FixedTime - this.LastReleaseTime) / this.Config.CoolTime;
                return percent > Fix64.one ? Fix64.one : percent;
            }
        }

        public bool CheckSummon(bool b)
        {
            return !this.InSummon;
        }

        // 范围内有本技能阵营的单位
        public bool CheckTriggerArea(Fix64 area)
        {
            return this.BattleField.Units.Values.Any(u => u != this.Unit && !u.IsDie && this.CheckCamp(u.TeamData)
                    && Fix3.Distance(u.Position, this.Unit.Position) <= area);
        }

        public bool CheckCamp(BattleTeam team)
        {
            return this.Config.IsEnemy ? team != this.Unit.TeamData : team == this.Unit.TeamData;
        }

        public void Subscribe<T1>(string evt, Action<T1> cb, bool blockable)
        {
            this.Add(evt, cb);
        }

        public void Subscribe<T1, T2>(string evt, Action<T1, T2> cb, bool blockable)
        {
            this.Add(evt, cb);
        }

        public void Subscribe<T1, T2, T3>(string evt, Action<T1, T2, T3> cb, bool blockable)
        {
            this.Add(evt, cb);
        }

        private void Add(string evt, Delegate cb)
        {
            if (!this.events.TryGetValue(evt, out List<Delegate> list))
            {
                this.events[evt] = list = new List<Delegate>();
            }
            list.Add(cb);
        }

        // 引擎发事件：单位参数可给id，数字按参数类型转换
        public void Publish(string evt, params object[] args)
        {
            if (!this.events.TryGetValue(evt, out List<Delegate> list))
            {
                return;
            }
            foreach (Delegate cb in list.ToArray())
            {
                var types = cb.Method.GetParameters().Select(p => p.ParameterType).ToArray();
                object[] values = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    values[i] = types[i].IsInstanceOfType(args[i]) ? args[i]
                            : types[i] == typeof(SubUnit) ? this.BattleField.GetUnit(Convert.ToInt64(args[i]))
                            : Convert.ChangeType(args[i], types[i]);
                }
                cb.DynamicInvoke(values);
            }
        }

        public void ReleaseSkill(Fix3 pos, bool a, bool b)
        {
            DData data = this.BattleField.SkillRelease.Get(this.ReleaseID);
            data.Set("Position", pos);
            this.ResetTime();
            this.Unit.BattleData.AddInt($"SkillTimes_{this.SkillID}", 1);
            this.Deployer.DeploySkill(this.ReleaseID);
        }

        public DData GetReleaseData(bool isMain = true)
        {
            return this.BattleField.SkillRelease.Get(isMain ? this.ReleaseID : this.CurrentReleaseID);
        }

        public void ResetTime()
        {
            this.LastReleaseTime = this.BattleField.FrameTimer.FixedTime;
        }

        public void ClearAtkTime(long releaseID)
        {
            this.BattleField.SkillRelease.Get(releaseID)?.SetFix64("AtkTime", Fix64.zero);
        }
    }
}
