/*
 * Takes the units the helper gathers for the release and filters them through DealTargets by
 * scope, area and limit.
 */
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 常规范围选择
    /// </summary>
    public class CommonSelector : ASelector
    {
        public override LongArray SelectTargets(SkillData data, long releaseID)
        {
            LongArray units = SingleComponent<SkillHelper>.Instance.GetSkillUnits(data.BattleField, releaseID);
            return DealTargets(units, data, releaseID);
        }
    }
}
