/*
 * Fires only from events. On each AfterSummon event whose unit is a summon in an accepted camp,
 * and when BaseTrigger passes, it locks onto that unit and releases the skill at its position.
 * Trigger always returns false.
 */
using System;
using ETModel;
namespace ETHotfix
{
    public class AfterSummonTrigger : ATrigger
    {
        public override void Init(SkillData data)
        {
            data.Subscribe<long, SubUnit>("AfterSummon",
                (long releaseID, SubUnit unit) => {
                    // 非召唤者
                    if (!unit.IsSummon)
                        return;
                    // 不是技能施放单位
                    if (!data.CheckCamp(unit.TeamData))
                        return;
                    if (!BaseTrigger(data))
                        return;
                    data.Deployer.LockTarget(unit);
                    data.ReleaseSkill(unit.Position, false, true);
                }, true);
        }

        public override bool Trigger(SkillData data, bool isAuto)
        {
            return false;
        }
    }
}
