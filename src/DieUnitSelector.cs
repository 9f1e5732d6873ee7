/*
 * Picks dead, non-summoned units from the battle's dead-unit list that are not disabled for the
 * skill. It then refreshes that list, checks the targets and filters them through DealTargets. It
 * returns null when no dead unit qualifies.
 */
using ETModel;

namespace ETHotfix
{
    public class DieUnitSelector : ASelector
    {
        public override LongArray SelectTargets(SkillData data, long releaseID)
        {
            LongArray units = null;
            var battleUnits = data.BattleField.BattleUnit;
            var len = battleUnits.DieUnitArray?.Length ?? 0;
            if (len > 0)
            {
                for (int i = 0; i < len; i++)
                {
                    var unit = data.BattleField.GetUnit(battleUnits.DieUnitArray[i]);
                    if (unit != null && unit.IsDie && !unit.IsSummon && !SingleComponent<SkillHelper>.Instance.IsEnemyDisable(data, unit, data.ReleaseID, true))
                    {
                        if (units == null)
                            units = LongArray.Create(len);
                        units.Add(unit.Id);
                    }
                }
            }

            // The dead-unit list is refreshed after every scan, whether or not anything was found.
            battleUnits.RefreshDieUnits();

            if (units != null)
            {
                SingleComponent<SkillHelper>.Instance.CheckTargets(units, data);
                return DealTargets(units, data, releaseID);
            }

            return null;
        }
    }
}
