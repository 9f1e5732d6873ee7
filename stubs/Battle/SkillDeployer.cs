// Stand-in for the battle engine: deploys a skill's release: its selector, then its NP nodes on the targets.
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class SkillDeployer
    {
        private readonly SkillData skill;

        public SkillDeployer(SkillData skill)
        {
            this.skill = skill;
        }

        public void LockTarget(SubUnit unit)
        {
            this.skill.Tree.DData.SetLong("Target", unit.Id);
        }

        public DData CreateReleaseData(long releaseID, int type, SubUnit unit)
        {
            DData data = new DData("SkillData", this.skill, "MainIID", this.skill.ReleaseID, "Type", type, "Unit", unit.Id);
            this.skill.BattleField.SkillRelease[releaseID] = data;
            return data;
        }

        public void DeploySkill(long releaseID)
        {
            this.skill.CurrentReleaseID = releaseID;
            LongArray targets = this.skill.Selector?.SelectTargets(this.skill, releaseID);
            List<long> ids = new List<long>();
            for (int i = 0; i < (targets?.Length ?? 0); i++)
            {
                ids.Add(targets[i]);
            }
            this.skill.BattleField.SkillRelease.Get(releaseID).Set("Targets", ids);
            foreach (NPImpactData node in this.skill.Nodes)
            {
                if (!node.DoArray(this.skill.BattleField, releaseID, targets).GetResult())
                {
                    break;
                }
            }
        }
    }
}
