/*
 * Selects only the skill owner, returning a one-element array with its own unit id.
 */
using ETModel;

namespace ETHotfix
{
    public class SelfSelector : ASelector
    {
        public override LongArray SelectTargets(SkillData data, long releaseID)
        {
            var units = LongArray.Create(1);
            units.Add(data.Unit.Id);
            return units;
        }
    }
}
