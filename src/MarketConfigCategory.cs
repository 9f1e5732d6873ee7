/*
 * Market config table keyed by activity id, loaded from Config/MarketConfig.json on first use.
 */
namespace ETModel
{
    public class MarketConfigCategory : ConfigCategory<MarketConfigCategory, MarketConfig>
    {
    }
}
