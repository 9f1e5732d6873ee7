// Stand-in for the battle engine: a unit's buffs by id.
using System.Collections.Generic;

namespace ETModel
{
    public class BuffComponent
    {
        public bool UnableSkill { get; set; }
        public Dictionary<int, BuffData> Buffs { get; set; } = new Dictionary<int, BuffData>();

        public BuffData GetBuff(int id)
        {
            return this.Buffs.TryGetValue(id, out BuffData buff) ? buff : null;
        }
    }
}
