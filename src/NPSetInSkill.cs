/*
 * Turns the "in skill" state of a skill's main release on or off. IsArray returns true, so DoArray
 * runs once for all targets. The flag lives in the main release's data under "InSkill", and the
 * skill component is told only when that stored value actually changes, so repeated sets or clears
 * do nothing.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/设置处于技能状态")]
    public class NPSetInSkill : NPImpactData
    {
        [CustomLabel("是否设置（技能状态无法攻击，移动）")]
        public bool IsSet;

        public override bool IsArray
        {
            get
            {
                return true;
            }
        }

        public async override ETTask<bool> DoArray(BaseBattleField battleField, long releaseID, LongArray targets)
        {
            DData data = battleField.SkillRelease.Get(releaseID);
            SkillData skillData = data.Query<SkillData>("SkillData");
            // MainIID links this release to its main release, which holds the shared InSkill flag.
            long mainIID = data.QueryLong("MainIID");
            DData mainData = battleField.SkillRelease.Get(mainIID);
            if (mainData == null)
            {
                // With no main release data there is no state to change, and the node still
                // reports success.
                return true;
            }

            bool inSkill = mainData.QueryBoolean("InSkill");
            if (IsSet)
            {
                if (!inSkill)
                {
                    skillData.SkillComponent?.SetInSkill(true);
                    mainData.SetBoolean("InSkill", true);
                }
            }
            else if (inSkill)
            {
                skillData.SkillComponent?.SetInSkill(false);
                // Leaving skill state also clears this release's attack time through ClearAtkTime.
                skillData.ClearAtkTime(releaseID);
                mainData.SetBoolean("InSkill", false);
            }

            return true;
        }
    }
}
