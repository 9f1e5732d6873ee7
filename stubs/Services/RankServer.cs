// Stand-in for the rank server, reached through Api.Rank; keeps its state in memory in this process.
namespace ETHotfix
{
    public class RankServer
    {
    }
}
