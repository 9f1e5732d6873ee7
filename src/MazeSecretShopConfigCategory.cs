/*
 * Secret shop table; RefreshData stocks the maze shop with all of its ids.
 */
namespace ETModel
{
    public class MazeSecretShopConfigCategory : ConfigCategory<MazeSecretShopConfigCategory, MazeSecretShopConfig>
    {
    }
}
