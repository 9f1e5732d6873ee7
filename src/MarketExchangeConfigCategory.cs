/*
 * Exchange config table loaded lazily from Config/MarketExchangeConfig.json.
 */
namespace ETModel
{
    public class MarketExchangeConfigCategory : ConfigCategory<MarketExchangeConfigCategory, MarketExchangeConfig>
    {
    }
}
