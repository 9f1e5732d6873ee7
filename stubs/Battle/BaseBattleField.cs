// Stand-in for the battle engine: the battlefield, its units, release data by release id, clock and random.
using System;
using System.Collections.Generic;

namespace ETModel
{
    public class BaseBattleField
    {
        public Dictionary<long, SubUnit> Units { get; } = new Dictionary<long, SubUnit>();
        public Releases SkillRelease { get; } = new Releases();
        public UnitList BattleUnit { get; }
        public bool IsOver { get; set; }
        public Info BattleInfo { get; }
        public Timer FrameTimer { get; } = new Timer();
        public IdCounter IDGenerater { get; } = new IdCounter();

        public BaseBattleField(int seed)
        {
            this.BattleUnit = new UnitList(this);
            this.BattleInfo = new Info { FightRandom = new Rand(seed) };
        }

        public SubUnit GetUnit(long id, bool isSelectAvatar = true)
        {
            return this.Units.TryGetValue(id, out SubUnit unit) ? unit : null;
        }

        public class Releases : Dictionary<long, DData>
        {
            public DData Get(long releaseID)
            {
                return this.TryGetValue(releaseID, out DData data) ? data : null;
            }
        }

        public class UnitList
        {
            private readonly BaseBattleField field;

            public LongArray DieUnitArray { get; private set; }

            public UnitList(BaseBattleField field)
            {
                this.field = field;
            }

            // 重新收集死亡单位
            public void RefreshDieUnits()
            {
                this.DieUnitArray = LongArray.Create(this.field.Units.Count);
                foreach (SubUnit unit in this.field.Units.Values)
                {
                    if (unit.IsDie)
                    {
                        this.DieUnitArray.Add(unit.Id);
                    }
                }
            }

            public void ChangeSite(SubUnit unit, int site)
            {
                unit.UnitData.Site = site;
            }
        }

        public class Info
        {
            public Rand FightRandom { get; set; }
        }

        public class Rand
        {
            private readonly Random random;

            public Rand(int seed)
            {
                this.random = new Random(seed);
            }

            // [0, range) / divisor
            public Fix64 Next(Fix64 divisor, int range)
            {
                return this.random.Next(range) / divisor;
            }
        }

        public class Timer
        {
            public Fix64 FixedTime { get; set; }
        }

        public class IdCounter
        {
            private long last;

            public long Get()
            {
                return ++this.last;
            }
        }
    }
}
