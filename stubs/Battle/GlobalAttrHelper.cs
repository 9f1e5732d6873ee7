// Stand-in for the battle engine: whether a key is a configured attribute.
using ETModel;

namespace ETHotfix
{
    public class GlobalAttrHelper
    {
        public bool ExistKey(string key)
        {
            return AttrConfigCategory.Instance.GetConfig(key) != null;
        }
    }
}
