// Stand-in for the RPC entry to the other servers of the game (player, rank and activity servers):
// each property is a small in-memory replacement of one server, in this folder.
namespace ETHotfix
{
    public static class Api
    {
        public static PlayerServer Player { get; } = new PlayerServer();

        public static RankServer Rank { get; } = new RankServer();

        public static ZoneServer Zone { get; } = new ZoneServer();
    }
}
