// Stand-in for NPBehave (behaviour-tree library): the tree's blackboard, key => shared value.
using System.Collections.Generic;

namespace NPBehave
{
    public class Blackboard
    {
        public Dictionary<string, ASharedValue> Values { get; } = new Dictionary<string, ASharedValue>();

        public void Set<T>(string key, T value)
        {
            if (this.Values.TryGetValue(key, out ASharedValue shared))
            {
                SharedValueHelper.SetValue(shared, value);
                return;
            }
            shared = SharedValueHelper.AutoCreate(value);
            if (shared != null)
            {
                this.Values[key] = shared;
            }
        }
    }
}
