// Stand-in for the ET framework's async method builder of ETTask (outside code that no registry serves).
using System;
using System.Runtime.CompilerServices;

namespace ETModel
{
    public struct ETAsyncTaskMethodBuilder
    {
        public ETTask Task { get; private set; }

        public static ETAsyncTaskMethodBuilder Create()
        {
            return new ETAsyncTaskMethodBuilder { Task = new ETTask() };
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
            this.Task.SetResult();
        }

        public void SetException(Exception e)
        {
            this.Task.SetException(e);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
                where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(stateMachine.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
                where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(stateMachine.MoveNext);
        }
    }
}
