// Stand-in for the battle engine: areas by distance, camps by team, hit back.
using System.Linq;
using ETModel;

namespace ETHotfix
{
    public class SkillHelper
    {
        public bool CheckUnitDisable(SkillData data, SubUnit unit, bool isInArea)
        {
            return unit == null || unit.CantSelect > 0 || !data.CheckCamp(unit.TeamData) || unit.IsDie && !data.Other.QueryBoolean("SelectDieTarget", false);
        }

        // 从pos推开range
        public void DoHitBack(Fix64 range, Fix3 pos, SubUnit unit, long unitIID)
        {
            Fix64 len = Fix3.Distance(pos, unit.Position);
            if (range == Fix64.zero || len == Fix64.zero)
            {
                return;
            }
            Fix3 d = unit.Position - pos;
            Fix64 k = range / len;
            unit.Position = unit.Position + new Fix3(d.x * k, d.y * k, d.z * k);
        }

        public bool CheckInUnitArea(SkillScope scope, Fix64 area, Fix3 pos, SubUnit unit, Fix3 forward, bool b)
        {
            return Fix3.Distance(pos, unit.Position) <= area;
        }

        // 全场单位，按离释放点由近到远
        public LongArray GetSkillUnits(BaseBattleField battleField, long releaseID)
        {
            Fix3 pos = battleField.SkillRelease.Get(releaseID).Query<Fix3>("Position");
            LongArray units = LongArray.Create(battleField.Units.Count);
            foreach (SubUnit unit in battleField.Units.Values.OrderBy(u => Fix3.Distance(pos, u.Position).internal_value))
            {
                units.Add(unit.Id);
            }
            return units;
        }

        public bool IsEnemyDisable(SkillData data, SubUnit unit, long releaseID, bool b)
        {
            return !data.CheckCamp(unit.TeamData);
        }

        // 此引擎没有额外的目标规则
        public void CheckTargets(LongArray units, SkillData data)
        {
        }

        public bool IsSatisfySite(SubUnit self, SkillSite site, SubUnit unit)
        {
            switch (site)
            {
                case SkillSite.Self:
                    return unit == self;
                case SkillSite.Ally:
                    return unit != null && unit.TeamData == self.TeamData;
                case SkillSite.Enemy:
                    return unit != null && unit.TeamData != self.TeamData;
            }
            return true;
        }

        // 要求目标在该地形：1地面 2空中
        public bool IsSatisfyRequire(SkillData data, SubUnit unit)
        {
            return unit.UnitData.Site == data.Config.SkillRequire;
        }
    }
}
