// Stand-in for UniTask's player-loop hook (Cysharp.Threading.Tasks): UnityEngine.EngineLoop calls RunFrame once a frame, and every continuation runs there, on the loop thread.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    internal static class PlayerLoopRunner
    {
        private sealed class Queued
        {
            public Action action;
            public bool is_yield; // a Yield waits for the next frame; a post runs on the frame's RunFrame
            public int frame;
        }

        private sealed class Waiter
        {
            public UniTaskSource source;
            public Func<bool> is_due;
            public CancellationToken token;
        }

        private static readonly object _lock = new object();
        private static readonly List<Queued> _queue = new List<Queued>();
        private static readonly List<Waiter> _waiters = new List<Waiter>();
        private static readonly List<UniTaskSource> _faults = new List<UniTaskSource>();
        private static readonly LoopSynchronizationContext _context = new LoopSynchronizationContext();
        private static int _loopThread;

        /// <summary>Makes the calling thread the loop thread: `await` on a Task there resumes through the loop.</summary>
        internal static void Install()
        {
            _loopThread = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>Runs what is due this frame: Yields of earlier frames, posts, Delays and WaitUntils. What these queue goes to the next frame.</summary>
        internal static void RunFrame()
        {
            int frame = Time.frameCount;
            var due = new List<Queued>();
            List<Waiter> waiters;
            lock (_lock)
            {
                foreach (var q in _queue) if (!q.is_yield || q.frame < frame) due.Add(q);
                _queue.RemoveAll(q => !q.is_yield || q.frame < frame);
                waiters = new List<Waiter>(_waiters);
            }
            foreach (var q in due) Run(q.action);
            foreach (var w in waiters)
            {
                if (w.token.IsCancellationRequested) Finish(w, () => w.source.TrySetCanceled(w.token));
                else
                {
                    bool is_due;
                    try { is_due = w.is_due(); }
                    catch (Exception e) { Finish(w, () => w.source.TrySetException(e)); continue; }
                    if (is_due) Finish(w, () => w.source.TrySetResult());
                }
            }
            ReportUnobserved();
        }

        /// <summary>Drops every queued continuation and wait.</summary>
        internal static void Reset()
        {
            lock (_lock)
            {
                _queue.Clear();
                _waiters.Clear();
                _faults.Clear();
            }
        }

        internal static void AddYield(Action continuation)
        {
            lock (_lock) _queue.Add(new Queued { action = continuation, is_yield = true, frame = Time.frameCount });
        }

        internal static void Post(Action action)
        {
            lock (_lock) _queue.Add(new Queued { action = action, frame = Time.frameCount });
        }

        internal static void AddWaiter(UniTaskSource source, Func<bool> is_due, CancellationToken token)
        {
            lock (_lock) _waiters.Add(new Waiter { source = source, is_due = is_due, token = token });
        }

        /// <summary>Runs a continuation now on the loop thread (or before the loop exists); from elsewhere it is posted to the loop.</summary>
        internal static void RunOrPost(Action continuation)
        {
            if (_loopThread == 0 || Environment.CurrentManagedThreadId == _loopThread) continuation();
            else Post(continuation);
        }

        /// <summary>A fault nobody awaits yet: reported at the end of the frame's RunFrame unless awaited by then.</summary>
        internal static void WatchUnobserved(UniTaskSource source)
        {
            lock (_lock) _faults.Add(source);
        }

        private static void Finish(Waiter w, Action complete)
        {
            lock (_lock) _waiters.Remove(w);
            Run(complete);
        }

        private static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { EngineLoop.ReportException(e); }
        }

        private static void ReportUnobserved()
        {
            UniTaskSource[] faults;
            lock (_lock)
            {
                faults = _faults.ToArray();
                _faults.Clear();
            }
            foreach (var f in faults) if (f.IsUnobservedFault) EngineLoop.ReportException(f.Error);
        }

        /// <summary>Posts into the loop's queue, so awaits on Tasks come back to the loop thread.</summary>
        private sealed class LoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => PlayerLoopRunner.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
