/*
 * Adds an attack-count gate on top of the common trigger checks.
 */
namespace ETHotfix
{
    public class AtkCountTrigger : CommonTrigger
    {
        public override bool Trigger(SkillData data, bool isAuto)
        {
            if (!base.Trigger(data, isAuto))
                return false;
            if (data.Config.TriggerValue == Fix64.zero)
                return true;
            int atkCount = data.Unit.UnitData.BattleData.AtkNums;
            if (atkCount > 0)
            {
                // Fires on every Nth attack: with TriggerValue 3 it passes at AtkNums 3, 6, 9.
                return atkCount % data.Config.TriggerValue == Fix64.zero;
            }
            else
            {
                // Zero or negative counts must match exactly, so AtkNums 0 never passes here.
                return -atkCount == data.Config.TriggerValue;
            }
        }
    }
}
