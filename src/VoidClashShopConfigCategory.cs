/*
 * Config category holding VoidClashShopConfig rows, with no added lookups.
 */
namespace ETModel
{
    public class VoidClashShopConfigCategory : ConfigCategory<VoidClashShopConfigCategory, VoidClashShopConfig>
    {
    }
}
