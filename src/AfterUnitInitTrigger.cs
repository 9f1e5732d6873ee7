/*
 * Fires only from events. On each AfterUnitInit event, once BaseTrigger passes, it looks up the
 * unit by id. If the unit exists and is in an accepted camp, it locks onto it and releases at its
 * position.
 */
using System;
using ETModel;
namespace ETHotfix
{
    public class AfterUnitInitTrigger : ATrigger
    {
        public override void Init(SkillData data)
        {
            data.Subscribe<long>("AfterUnitInit",
                (long id) => {
                    if (!BaseTrigger(data))
                        return;
                    var unit = data.BattleField.GetUnit(id);
                    if (unit != null)
                    {
                        if (!data.CheckCamp(unit.TeamData))
                            return;
                        data.Deployer.LockTarget(unit);
                        data.ReleaseSkill(unit.Position, false, true);
                    }
                }, true);
        }

        public override bool Trigger(SkillData data, bool isAuto)
        {
            return false;
        }
    }
}
