// Stand-in for NPBehave (behaviour-tree library): a shared value of type T.
namespace NPBehave
{
    public abstract class ASharedValueBase<T> : ASharedValue
    {
        public T Value;

        public T GetValue()
        {
            return this.Value;
        }
    }
}
