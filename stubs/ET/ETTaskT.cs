// Stand-in for the ET framework's ETTask<T> (outside code that no registry serves):
// an awaitable task with a result, with the builder that `async ETTask<T>` methods need.
using System.Runtime.CompilerServices;

namespace ETModel
{
    [AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder<>))]
    public class ETTask<T> : ETTask
    {
        private T result;

        public new ETTask<T> GetAwaiter()
        {
            return this;
        }

        public new T GetResult()
        {
            base.GetResult();
            return this.result;
        }

        public void SetResult(T value)
        {
            this.result = value;
            base.SetResult();
        }

        public static ETTask<T> FromResult(T value)
        {
            ETTask<T> task = new ETTask<T>();
            task.SetResult(value);
            return task;
        }
    }
}
