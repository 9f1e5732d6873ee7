// Stand-in for NPBehave (behaviour-tree library): a handle for the shared value types NPBehave doesn't know.
namespace NPBehave
{
    public interface ISharedValueHandle
    {
        void SetTargetBlackboardUseBlackboardValue(ASharedValue blackboardValue, Blackboard blackboard, string key);

        ASharedValue AutoCreateBlackboardValueFromTValue<T>(T value);
    }
}
