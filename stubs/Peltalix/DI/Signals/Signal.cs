// Replacement of the maker's Peltalix.DI.Signals: a signal calls its subscribers in order.
using System;
using System.Collections.Generic;

namespace Peltalix.DI.Signals
{
    public class Signal<T>
    {
        private readonly List<Action<T>> _subscribers = new();

        public void Subscribe(Action<T> action) => _subscribers.Add(action);

        public void Unsubscribe(Action<T> action) => _subscribers.Remove(action);

        public void Fire(T value)
        {
            foreach (var subscriber in _subscribers.ToArray()) subscriber(value);
        }
    }

    public class Signal<T1, T2>
    {
        private readonly List<Action<T1, T2>> _subscribers = new();

        public void Subscribe(Action<T1, T2> action) => _subscribers.Add(action);

        public void Unsubscribe(Action<T1, T2> action) => _subscribers.Remove(action);

        public void Fire(T1 first, T2 second)
        {
            foreach (var subscriber in _subscribers.ToArray()) subscriber(first, second);
        }
    }
}
