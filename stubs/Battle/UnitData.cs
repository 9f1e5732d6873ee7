// Stand-in for the battle engine: a unit's attributes.
using System.Collections.Generic;

namespace ETModel
{
    public class UnitData
    {
        public int Hp { get; set; }
        public int MaxHp { get; set; }
        public int Attack { get; set; }
        public Fix64 Crit { get; set; }
        public Fix64 AtkArea { get; set; }

        // 1地面 2空中
        public int Site { get; set; } = 1;
        public int Floor { get; set; }
        public Fix3 ArrowOffset { get; set; }
        public ShieldData Shield { get; set; } = new ShieldData();
        public UnitBattleData BattleData { get; set; } = new UnitBattleData();
        public Abilities Ability { get; set; } = new Abilities { [AbilityTag.ProtectedObjectID] = new ValueAbility() };

        public class ShieldData
        {
            public Fix64 TotalRemainShield { get; set; }
        }

        public class Abilities : Dictionary<AbilityTag, ValueAbility>
        {
            public ValueAbility GetAbility(AbilityTag tag)
            {
                return this.TryGetValue(tag, out ValueAbility ability) ? ability : null;
            }
        }
    }
}
