// Stand-in for the player server, reached through Api.Player; keeps its state in memory in this process.
namespace ETHotfix
{
    public class PlayerServer
    {
    }
}
