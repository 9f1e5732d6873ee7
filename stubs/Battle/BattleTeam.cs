// Stand-in for the battle engine: one side of the battle.
using System.Collections.Generic;

namespace ETModel
{
    public class BattleTeam
    {
        public List<SubUnit> Units { get; } = new List<SubUnit>();

        // 活着的护卫，没有时为null
        public LongArray GetBattleGuards()
        {
            LongArray guards = null;
            foreach (SubUnit unit in this.Units)
            {
                if (unit.IsGuard && !unit.IsDie)
                {
                    guards ??= LongArray.Create(this.Units.Count);
                    guards.Add(unit.Id);
                }
            }
            return guards;
        }
    }
}
