/*
 * Extension lookup that returns default(V), such as null or 0, instead of throwing on a missing
 * key.
 */
using System.Collections.Generic;

namespace ETModel
{
    public static class DictionaryHelper
    {
        // 没有这个键时返回默认值
        public static V GetValue<K, V>(this Dictionary<K, V> dict, K key)
        {
            return dict.TryGetValue(key, out V value) ? value : default;
        }
    }
}
