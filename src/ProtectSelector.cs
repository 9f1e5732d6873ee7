/*
 * Selects the unit this one protects, kept as an id in its ProtectedObjectID ability. When no id
 * is stored, it picks the team guard with the highest attack and saves that id for later calls.
 * When no guard qualifies, it returns an empty array.
 */
using ETModel;

namespace ETHotfix
{
    public class ProtectSelector : ASelector
    {
        public override LongArray SelectTargets(SkillData data, long releaseID)
        {
            var units = LongArray.Create(1);
            var targetAbility = data.Unit.UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID) as ValueAbility;
            long targetId = targetAbility.Value.internal_value;
            if (targetId <= 0)
            {
                var list = data.Unit.TeamData.GetBattleGuards();
                if (list != null)
                {
                    // Because the search starts at zero and uses a strict comparison, a guard
                    // needs positive attack to win, and ties keep the earlier guard: attacks 5, 9,
                    // 9 pick the second.
                    int atk = 0;
                    for (int i = 0; i < list.Length; i++)
                    {
                        var sub = data.BattleField.GetUnit(list[i]);
                        if (sub != null)
                        {
                            int subAtk = sub.UnitData.Attack;
                            if (atk < subAtk)
                            {
                                targetId = list[i];
                                atk = subAtk;
                            }
                        }
                    }
                    list.Dispose();
                    list = null;
                }
                if (targetId > 0)
                {
                    targetAbility.SetValue(Fix64.New(targetId));
                }
            }
            if (targetId > 0)
            {
                units.Add(targetId);
            }
            return units;
        }
    }
}
