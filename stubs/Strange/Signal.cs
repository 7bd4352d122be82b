// Stand-in for the signal library's Signal types: a listener list that is dispatched in order.
// A listener is added once; listeners may remove themselves while a dispatch runs.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public abstract class SignalBase<TListener> where TListener : Delegate
    {
        readonly List<TListener> _listeners = new List<TListener>();

        public void AddListener(TListener listener)
        {
            if (!_listeners.Contains(listener)) _listeners.Add(listener);
        }

        public void RemoveListener(TListener listener) { _listeners.Remove(listener); }
        public void ClearListeners() { _listeners.Clear(); }
        protected IEnumerable<TListener> Listeners { get { return _listeners.ToArray(); } }
    }

    public class Signal : SignalBase<Action>
    {
        public void Dispatch()
        {
            foreach (var l in Listeners) l();
        }
    }

    public class Signal<T> : SignalBase<Action<T>>
    {
        public void Dispatch(T value)
        {
            foreach (var l in Listeners) l(value);
        }
    }

    public class Signal<T, U> : SignalBase<Action<T, U>>
    {
        public void Dispatch(T first, U second)
        {
            foreach (var l in Listeners) l(first, second);
        }
    }
}
