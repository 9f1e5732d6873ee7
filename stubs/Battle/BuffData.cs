// Stand-in for the battle engine: a buff on a unit and its stack count.
namespace ETModel
{
    public class BuffData
    {
        public Counter RefCounter { get; set; } = new Counter();

        public class Counter
        {
            public int RefCount { get; set; }
        }
    }
}
