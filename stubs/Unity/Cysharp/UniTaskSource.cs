// Stand-in for UniTask's promise core and async method builders (Cysharp.Threading.Tasks): completion, continuations, exceptions.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    /// <summary>The pending state behind a UniTask: completes once, then runs its continuation on the loop thread.</summary>
    internal class UniTaskSource
    {
        private enum Status { Pending, Succeeded, Faulted, Canceled }

        private Status _status;
        private ExceptionDispatchInfo _error;
        private Action _continuation;
        private bool _observed;

        /// <summary>The boxed state machine's MoveNext, for the method builders.</summary>
        internal Action runner;

        internal bool IsCompleted => _status != Status.Pending;
        internal Exception Error => _error?.SourceException;

        internal bool TrySetResult() => Complete(Status.Succeeded, null);

        /// <summary>An OperationCanceledException makes the task cancelled, anything else faulted.</summary>
        internal bool TrySetException(Exception e) =>
            Complete(e is OperationCanceledException ? Status.Canceled : Status.Faulted, ExceptionDispatchInfo.Capture(e));

        internal bool TrySetCanceled(CancellationToken token) => TrySetException(new OperationCanceledException(token));

        private bool Complete(Status status, ExceptionDispatchInfo error)
        {
            if (_status != Status.Pending) return false;
            _status = status;
            _error = error;
            Action continuation = _continuation;
            _continuation = null;
            // A continuation is passed to RunOrPost, so a source completed off the loop thread
            // resumes its awaiter on the next RunFrame, unlike UniTask, whose completion source
            // invokes the continuation right away on whichever thread completes it.
            if (continuation != null) PlayerLoopRunner.RunOrPost(continuation);
            else if (status == Status.Faulted) PlayerLoopRunner.WatchUnobserved(this);
            return true;
        }

        /// <summary>
        /// Several awaits on one pending source are all combined into one continuation and all run,
        /// unlike UniTask, which throws an InvalidOperationException when a second continuation is
        /// registered, since a UniTask may be awaited only once.
        /// </summary>
        internal void OnCompleted(Action continuation)
        {
            if (IsCompleted) PlayerLoopRunner.RunOrPost(continuation);
            else _continuation += continuation;
        }

        /// <summary>Rethrows the fault or cancellation to the awaiting code.</summary>
        internal void GetResult()
        {
            if (_status == Status.Pending) throw new InvalidOperationException("UniTask is not completed yet.");
            _observed = true;
            _error?.Throw();
        }

        internal bool IsUnobservedFault => _status == Status.Faulted && !_observed;
    }

    internal sealed class UniTaskSource<T> : UniTaskSource
    {
        private T _result;

        internal bool TrySetResult(T result)
        {
            if (IsCompleted) return false;
            _result = result;
            return TrySetResult();
        }

        internal new T GetResult()
        {
            base.GetResult();
            return _result;
        }
    }

    /// <summary>Lets `async UniTask` methods build their UniTask.</summary>
    public struct AsyncUniTaskMethodBuilder
    {
        private UniTaskSource _source; // created at the first real await or on a fault

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(_source);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() => _source?.TrySetResult();

        public void SetException(Exception exception)
        {
            _source ??= new UniTaskSource();
            _source.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            _source ??= new UniTaskSource();
            awaiter.OnCompleted(BuilderRunner.Get(_source, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            _source ??= new UniTaskSource();
            awaiter.UnsafeOnCompleted(BuilderRunner.Get(_source, ref stateMachine));
        }
    }

    /// <summary>Lets `async UniTask&lt;T&gt;` methods build their UniTask&lt;T&gt;.</summary>
    public struct AsyncUniTaskMethodBuilder<T>
    {
        private UniTaskSource<T> _source;
        private T _result; // a result given before any await

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task => _source == null ? new UniTask<T>(_result) : new UniTask<T>(_source);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T result)
        {
            if (_source == null) _result = result;
            else _source.TrySetResult(result);
        }

        public void SetException(Exception exception)
        {
            _source ??= new UniTaskSource<T>();
            _source.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            _source ??= new UniTaskSource<T>();
            awaiter.OnCompleted(BuilderRunner.Get(_source, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            _source ??= new UniTaskSource<T>();
            awaiter.UnsafeOnCompleted(BuilderRunner.Get(_source, ref stateMachine));
        }
    }

    internal static class BuilderRunner
    {
        /// <summary>Boxes the state machine once (after the builder's source is set, so the box shares it) and caches its MoveNext.</summary>
        internal static Action Get<TStateMachine>(UniTaskSource source, ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            if (source.runner == null)
            {
                IAsyncStateMachine box = stateMachine;
                source.runner = box.MoveNext;
            }
            return source.runner;
        }
    }
}
