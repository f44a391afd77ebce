// Stand-in for UniRx's ReactiveProperty<T>, on System.Reactive's BehaviorSubject: a subscriber gets the
// current value at once, then each new value; setting an equal value emits nothing.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly BehaviorSubject<T> _subject;

        public ReactiveProperty() : this(default) { }

        public ReactiveProperty(T initialValue) => _subject = new BehaviorSubject<T>(initialValue);

        public T Value
        {
            get => _subject.Value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_subject.Value, value)) _subject.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) => _subject.Subscribe(observer);

        public void Dispose()
        {
            _subject.OnCompleted();
            _subject.Dispose();
        }

        public override string ToString() => Value?.ToString() ?? "(null)";
    }
}
