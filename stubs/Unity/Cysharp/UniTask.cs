// Stand-in for UniTask's UniTask / UniTask<T> (Cysharp.Threading.Tasks): awaitable results whose waits (Yield, Delay, WaitUntil) resume on the engine's frame loop.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>An awaitable with no result; default(UniTask) is already completed.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        // Time.time drifts from the exact sum of frame times; a wait due within this margin is due.
        private const float TimeMargin = 0.0001f;

        internal readonly UniTaskSource source; // null: completed successfully

        internal UniTask(UniTaskSource source) { this.source = source; }

        public Awaiter GetAwaiter() => new Awaiter(source);

        /// <summary>Resumes on the next frame.</summary>
        public static YieldAwaitable Yield() => default;

        /// <summary>Resumes on the first frame (after this one) whose Time.time has reached now + the delay.</summary>
        public static UniTask Delay(int millisecondsDelay, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested) return Canceled(cancellationToken);
            int start_frame = Time.frameCount;
            float due_time = Time.time + millisecondsDelay / 1000f;
            return Wait(() => Time.frameCount > start_frame && Time.time >= due_time - TimeMargin, cancellationToken);
        }

        /// <summary>Resumes on the first frame whose loop sees the predicate true.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested) return Canceled(cancellationToken);
            return Wait(predicate, cancellationToken);
        }

        /// <summary>Turns cancellation into a true result instead of an OperationCanceledException.</summary>
        public UniTask<bool> SuppressCancellationThrow() => Suppress(this);

        private static async UniTask<bool> Suppress(UniTask task)
        {
            try
            {
                await task;
                return false;
            }
            catch (OperationCanceledException)
            {
                return true;
            }
        }

        private static UniTask Wait(Func<bool> is_due, CancellationToken cancellationToken)
        {
            var source = new UniTaskSource();
            PlayerLoopRunner.AddWaiter(source, is_due, cancellationToken);
            return new UniTask(source);
        }

        private static UniTask Canceled(CancellationToken cancellationToken)
        {
            var source = new UniTaskSource();
            source.TrySetException(new OperationCanceledException(cancellationToken));
            return new UniTask(source);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskSource _source;
            internal Awaiter(UniTaskSource source) { _source = source; }
            public bool IsCompleted => _source == null || _source.IsCompleted;
            public void GetResult() => _source?.GetResult();
            public void OnCompleted(Action continuation) => _source.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _source.OnCompleted(continuation);
        }
    }

    /// <summary>An awaitable with a result.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly UniTaskSource<T> _source; // null: completed with _result
        private readonly T _result;

        internal UniTask(T result) { _source = null; _result = result; }
        internal UniTask(UniTaskSource<T> source) { _source = source; _result = default; }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTask<T> _task;
            internal Awaiter(UniTask<T> task) { _task = task; }
            public bool IsCompleted => _task._source == null || _task._source.IsCompleted;
            public T GetResult() => _task._source == null ? _task._result : _task._source.GetResult();
            public void OnCompleted(Action continuation) => _task._source.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _task._source.OnCompleted(continuation);
        }
    }

    /// <summary>What UniTask.Yield() returns: its continuation runs on the next frame.</summary>
    public readonly struct YieldAwaitable
    {
        public Awaiter GetAwaiter() => default;

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            public bool IsCompleted => false;
            public void GetResult() { }
            public void OnCompleted(Action continuation) => PlayerLoopRunner.AddYield(continuation);
            public void UnsafeOnCompleted(Action continuation) => PlayerLoopRunner.AddYield(continuation);
        }
    }

    public static class UniTaskExtensions
    {
        /// <summary>After the task succeeds, runs the function and waits for it; a fault or cancellation skips it.</summary>
        public static async UniTask ContinueWith(this UniTask task, Func<UniTask> continuationFunction)
        {
            await task;
            await continuationFunction();
        }
    }
}
