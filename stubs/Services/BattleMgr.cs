// Stand-in for the battle server's framework version, sent with a battle result for the client's check.
namespace ETHotfix
{
    public static class BattleMgr
    {
        public const int FVersion = 1;
    }
}
