// Stand-in for the battle engine: a skill's running behaviour tree (its data bag and blackboard).
using ETModel;
using NPBehave;

namespace ETHotfix
{
    public class ETRuntimeTree
    {
        private readonly SkillData skill;

        public DData DData { get; } = new DData();
        public Blackboard Blackboard { get; } = new Blackboard();

        public ETRuntimeTree(SkillData skill)
        {
            this.skill = skill;
        }

        public SubUnit SubUnit => this.skill.Unit;
        public SkillConfig SkillConfig => this.skill.Config;

        public DData GetReleaseData(bool isMain)
        {
            return this.skill.GetReleaseData(isMain);
        }
    }
}
