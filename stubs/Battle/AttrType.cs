// Stand-in for the battle engine: attribute group keys.
namespace ETModel
{
    public static class AttrType
    {
        public static long BuildKey(int group, int id)
        {
            return (long)group * 100000 + id;
        }
    }
}
