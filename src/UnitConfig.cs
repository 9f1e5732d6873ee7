/*
 * Unit config row with name and level-1 stats that Unit scales by level.
 */
namespace ETModel
{
    public class UnitConfig : IConfig
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 1级的生命和攻击
        /// </summary>
        public int Hp { get; set; }

        public int Attack { get; set; }
    }
}
