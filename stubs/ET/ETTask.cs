// Stand-in for the ET framework's ETTask (outside code that no registry serves):
// an awaitable task without a result, with the builder that `async ETTask` methods need.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace ETModel
{
    [AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder))]
    public class ETTask : ICriticalNotifyCompletion
    {
        private Action continuation;
        private ExceptionDispatchInfo exception;

        public static ETTask CompletedTask
        {
            get
            {
                return new ETTask { IsCompleted = true };
            }
        }

        public bool IsCompleted { get; private set; }

        public ETTask GetAwaiter()
        {
            return this;
        }

        public void GetResult()
        {
            this.exception?.Throw();
        }

        public void SetResult()
        {
            this.IsCompleted = true;
            Action action = this.continuation;
            this.continuation = null;
            action?.Invoke();
        }

        public void SetException(Exception e)
        {
            this.exception = ExceptionDispatchInfo.Capture(e);
            this.SetResult();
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
    }
}
