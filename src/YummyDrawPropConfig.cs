/*
 * Each row is one board cell of a Theme, with its cell Type, its roll Weight and its Items/Nums
 * contents.
 */
namespace ETModel
{
    // 美食大冒险棋盘格：No是格子序号(1起)，Weight是骰到它的权重。
    public class YummyDrawPropConfig : IConfig
    {
        public int Id { get; set; }

        public int Theme { get; set; }

        public int No { get; set; }

        public int Type { get; set; }

        public int Weight { get; set; }

        public int[] Items { get; set; }

        public int[] Nums { get; set; }
    }
}
