/*
 * Boss config row for the void clash activity, keyed by chapter.
 */
namespace ETModel
{
    // 魔渊鏖战首领：Id是关卡(chapter)，Power是1级战力，n级为n倍
    public class VoidClashBossConfig : IConfig
    {
        public int Id { get; set; }

        public long Power { get; set; }
    }
}
