// Stand-in for UniRx: the two operators the scripts use, handed on to System.Reactive.
using System;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => System.Reactive.Linq.Observable.Where(source, predicate);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => ObservableExtensions.Subscribe(source, onNext);
    }
}
