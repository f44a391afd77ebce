// Stand-in for UniRx's CompositeDisposable, on System.Reactive's: disposes everything added, and anything
// added after it was disposed.
using System;

namespace UniRx
{
    public sealed class CompositeDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable _inner = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item) => _inner.Add(item);

        /// <summary>Disposes and removes the items; the collection stays usable.</summary>
        public void Clear() => _inner.Clear();

        public void Dispose() => _inner.Dispose();
    }
}
