// Stand-in for the ET framework's ETTask<T> (outside code that no registry serves):
// an awaitable task with a result, with the builder that `async ETTask<T>` methods need.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace ETModel
{
    [AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder<>))]
    public class ETTask<T> : ICriticalNotifyCompletion
    {
        private Action continuation;
        private ExceptionDispatchInfo exception;
        private T result;

        public bool IsCompleted { get; private set; }

        public ETTask<T> GetAwaiter()
        {
            return this;
        }

        public T GetResult()
        {
            this.exception?.Throw();
            return this.result;
        }

        public void SetResult(T value)
        {
            this.result = value;
            this.IsCompleted = true;
            Action action = this.continuation;
            this.continuation = null;
            action?.Invoke();
        }

        public void SetException(Exception e)
        {
            this.exception = ExceptionDispatchInfo.Capture(e);
            this.SetResult(default);
        }

        public void OnCompleted(Action action)
        {
            if (this.IsCompleted)
            {
                action();
                return;
            }
            this.continuation += action;
        }

        public void UnsafeOnCompleted(Action action)
        {
            this.OnCompleted(action);
        }

        public static ETTask<T> FromResult(T value)
        {
            ETTask<T> task = new ETTask<T>();
            task.SetResult(value);
            return task;
        }
    }
}
