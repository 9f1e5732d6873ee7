// Stand-in for the battle engine: the enums its skill scripts read.
namespace ETModel
{
    public enum SkillScope
    {
        Single,
        Line,
        Circle,
        Quarter_Down_0,
    }

    public enum SkillType
    {
        Normal,
        Shoot,
    }

    public enum SkillReleaseType
    {
        Active,
        DefaultSkill,
        ShapeSkill,
        QTE,
    }

    // 目标范围：相对施放者
    public enum SkillSite
    {
        All,
        Self,
        Ally,
        Enemy,
    }

    public enum AbilityTag
    {
        ProtectedObjectID,
    }

    public enum UnitState
    {
        Idle = 1,
        Move,
        Attack,
        Skill,
        Die,
    }
}
