// Stand-in for the battle engine: a skill's config row.
namespace ETModel
{
    public class SkillConfig
    {
        public int Id { get; set; }
        public SkillScope SkillScope { get; set; }
        public SkillType SkillType { get; set; }
        public SkillReleaseType SkillReleaseType { get; set; }
        public SkillSite SkillSite { get; set; }
        public Fix64 RangeHitBack { get; set; }
        public int AttackAnim { get; set; }
        public Fix64 CoolTime { get; set; }
        public Fix64 TriggerArea { get; set; }
        public Fix64 TriggerValue { get; set; }
        public int SkillRequire { get; set; }
        public bool IsEnemy { get; set; }
        public DData Other { get; set; } = new DData();
    }
}
