// Stand-in for the activity (zone) server, reached through Api.Zone; keeps its state in memory in this process.
namespace ETHotfix
{
    public class ZoneServer
    {
    }
}
