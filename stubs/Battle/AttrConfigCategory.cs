// Stand-in for the battle engine: the attribute configs, found by key.
namespace ETModel
{
    public class AttrConfigCategory : ConfigCategory<AttrConfigCategory, AttrConfig>
    {
        public AttrConfig GetConfig(string key)
        {
            return this.GetAll().Find(config => config.Key == key);
        }
    }
}
