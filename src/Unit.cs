/*
 * A unit a player owns, identified by instance Id and config UnitId. Hp, attack and power are
 * derived from config times level and are not saved.
 */
using Newtonsoft.Json;

namespace ETModel
{
    /// <summary>
    /// 玩家拥有的单位
    /// </summary>
    public class Unit
    {
        public long Id { get; set; }

        /// <summary>
        /// 配置id
        /// </summary>
        public int UnitId { get; set; }

        public int Type { get; set; }

        public int Level { get; set; } = 1;

        public int Awaken { get; set; }

        [JsonIgnore]
        public int MaxHp => (UnitConfigCategory.Instance.Get(this.UnitId)?.Hp ?? 0) * this.Level;

        [JsonIgnore]
        public int Attack => (UnitConfigCategory.Instance.Get(this.UnitId)?.Attack ?? 0) * this.Level;

        [JsonIgnore]
        public long Power => this.MaxHp + this.Attack;
    }
}
