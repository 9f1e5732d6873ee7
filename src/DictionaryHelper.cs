using System.Collections.Generic;

namespace ETModel
{
    public static class DictionaryHelper
    {
        /// <summary>
        /// 没有这个键时返回默认值
        /// </summary>
        public static V GetValue<K, V>(this Dictionary<K, V> dict, K key)
        {
            return dict.TryGetValue(key, out V value) ? value : default;
        }
    }
}
