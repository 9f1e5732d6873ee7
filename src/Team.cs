/*
 * A player's lineup stores unit ids by position and resolves them to units through the owning
 * Player on every read. Power is summed from whichever units still resolve.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 玩家的阵容：站位 => 单位id
    /// </summary>
    public class Team
    {
        public Dictionary<int, long> Slots { get; set; } = new Dictionary<int, long>();

        /// <summary>
        /// Not serialised, so it must be set after loading; every read of a unit goes through it.
        /// </summary>
        [JsonIgnore]
        public Player Player { get; set; }

        public Unit GetUnit(int pos)
        {
            // A position with no slot gives null.
            return this.Slots.TryGetValue(pos, out long id) ? this.Player.GetUnit(id) : null;
        }

        public List<Unit> GetUnits()
        {
            List<Unit> units = new List<Unit>();
            foreach (int pos in this.Slots.Keys)
            {
                Unit unit = this.GetUnit(pos);
                // Slots whose id no longer resolves are skipped, so the list can be shorter than
                // Slots.
                if (unit != null)
                {
                    units.Add(unit);
                }
            }
            return units;
        }

        /// <summary>
        /// 找除ignorePos外已上阵的同配置单位：(站位, 单位id)，没有时站位为0
        /// </summary>
        public (int, long) GetSlotMulti(int ignorePos, int unitId)
        {
            // Returns the first match in dictionary enumeration order. Callers use it to find the
            // same config unit placed elsewhere, e.g. before UnitUp.
            foreach (KeyValuePair<int, long> slot in this.Slots)
            {
                if (slot.Key != ignorePos && this.Player.GetUnit(slot.Value)?.UnitId == unitId)
                {
                    return (slot.Key, slot.Value);
                }
            }
            return (0, 0);
        }

        public void UnitUp(int pos, Unit unit)
        {
            // Overwrites whatever was at pos. The same unit may still sit at another position
            // unless the caller cleared it.
            this.Slots[pos] = unit.Id;
        }

        public long GetPower()
        {
            long power = 0;
            // Example: units with Power 120 and 80 give 200.
            foreach (Unit unit in this.GetUnits())
            {
                power += unit.Power;
            }
            return power;
        }
    }
}
