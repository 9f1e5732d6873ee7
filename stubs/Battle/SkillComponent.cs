// Stand-in for the battle engine: a unit's skill component (how many skills hold it in skill state).
namespace ETHotfix
{
    public class SkillComponent
    {
        public int InSkillCount { get; private set; }

        public void SetInSkill(bool inSkill)
        {
            this.InSkillCount += inSkill ? 1 : -1;
        }
    }
}
