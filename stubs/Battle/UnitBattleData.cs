// Stand-in for the battle engine: a unit's battle state, a key/value bag.
using System.Collections.Generic;

namespace ETModel
{
    public class UnitBattleData : DData
    {
        public int CantRelease
        {
            get => this.QueryInt("CantRelease");
            set => this.SetInt("CantRelease", value);
        }

        public int AtkNums => this.QueryInt("AtkNums");

        public AttrGroups Groups { get; set; }

        public bool IsSkillAvailable(int skillID)
        {
            return !this.QueryBoolean($"SkillOff_{skillID}");
        }

        // 施放次数达到上限
        public bool IsSkillMaxLimit(int skillID)
        {
            int max = this.QueryInt($"SkillMax_{skillID}");
            return max > 0 && this.QueryInt($"SkillTimes_{skillID}") >= max;
        }

        public void SetOther(string key, object value)
        {
            this.Set(key, value);
        }

        // 整场生效次数累加，达到次数返回true
        public bool UpdateSkillEffectTimes(int skillId, int times, int add)
        {
            string key = $"EffectTimes_{skillId}";
            this.AddInt(key, add);
            return this.QueryInt(key) >= times;
        }

        public class AttrGroups : Dictionary<long, AttrGroup>
        {
            public AttrGroup GetGroup(long key)
            {
                return this.TryGetValue(key, out AttrGroup group) ? group : null;
            }
        }

        public class AttrGroup : DData
        {
            public Fix64 GetValue(string key)
            {
                return this.QueryFix64(key);
            }
        }
    }
}
