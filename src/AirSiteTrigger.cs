/*
 * Fires only when the common trigger checks pass and the owner's unit site equals 2.
 */
namespace ETHotfix
{
    public class AirSiteTrigger : CommonTrigger
    {
        public override bool Trigger(SkillData data, bool isAuto)
        {
            if (!base.Trigger(data, isAuto))
                return false;
            return data.Unit.UnitData.Site == 2;
        }
    }
}
