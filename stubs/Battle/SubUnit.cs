// Stand-in for the battle engine: a unit on the battlefield.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ETModel
{
    public class SubUnit
    {
        public long Id { get; set; }
        public bool IsSummon { get; set; }
        public bool IsGuard { get; set; }
        public Fix3 Position { get; set; }
        public UnitData UnitData { get; set; } = new UnitData();
        public BuffComponent BuffComponent { get; set; }

        // 对目标造成的伤害
        public Dictionary<long, Fix64> Damages { get; set; } = new Dictionary<long, Fix64>();

        public bool InRelive { get; set; }
        public bool IsCustomAI { get; set; }
        public int CantSelect { get; set; }
        public UnitState State { get; set; } = UnitState.Idle;

        [JsonIgnore]
        public BattleTeam TeamData { get; set; }

        [JsonIgnore]
        public BaseBattleField BattleField { get; set; }

        private Action onStateFinish;

        public UnitBattleData BattleData => this.UnitData.BattleData;
        public bool IsDie => this.UnitData.Hp <= 0;
        public int MaxHp => this.UnitData.MaxHp;
        public Fix64 HpPercent => (Fix64)this.UnitData.Hp / this.UnitData.MaxHp;
        public string Id2Key => this.Id.ToString();

        public Fix64 GetDamageEx(long targetId)
        {
            return this.Damages.TryGetValue(targetId, out Fix64 damage) ? damage : Fix64.zero;
        }

        // n < 0 全部解除
        public void ReleaseCanSelect(int n)
        {
            this.CantSelect = n < 0 ? 0 : Math.Max(0, this.CantSelect - n);
        }

        public void AddCanSelect()
        {
            this.CantSelect++;
        }

        public void RefreshCustomeAI(bool isCustom)
        {
            this.IsCustomAI = isCustom;
        }

        public void SetUnitState(UnitState state, Action onFinish)
        {
            this.State = state;
            this.onStateFinish = onFinish;
        }

        // 动作播完
        public void FinishState()
        {
            Action finish = this.onStateFinish;
            this.onStateFinish = null;
            finish?.Invoke();
        }
    }
}
