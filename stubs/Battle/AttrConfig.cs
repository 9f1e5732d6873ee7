// Stand-in for the battle engine: an attribute's config row (Config/AttrConfig.json).
namespace ETModel
{
    public class AttrConfig : IConfig
    {
        public int Id { get; set; }
        public string Key { get; set; }

        // 直接值，否则按百分比存
        public bool IsValue { get; set; }
    }
}
