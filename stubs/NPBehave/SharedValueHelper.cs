// Stand-in for NPBehave (behaviour-tree library): hands shared values to the registered handles.
using System.Collections.Generic;

namespace NPBehave
{
    public static class SharedValueHelper
    {
        private static readonly List<ISharedValueHandle> handles = new List<ISharedValueHandle>();

        public static void Register(ISharedValueHandle handle)
        {
            handles.Add(handle);
        }

        public static ASharedValue SetValue<T>(ASharedValue shared, T value)
        {
            ((ASharedValueBase<T>)shared).Value = value;
            return shared;
        }

        // 节点的共享值写入黑板
        public static void SetTargetBlackboard(ASharedValue value, Blackboard blackboard, string key)
        {
            foreach (ISharedValueHandle handle in handles)
            {
                handle.SetTargetBlackboardUseBlackboardValue(value, blackboard, key);
            }
        }

        public static ASharedValue AutoCreate<T>(T value)
        {
            foreach (ISharedValueHandle handle in handles)
            {
                ASharedValue shared = handle.AutoCreateBlackboardValueFromTValue(value);
                if (shared != null)
                {
                    return shared;
                }
            }
            return null;
        }
    }
}
