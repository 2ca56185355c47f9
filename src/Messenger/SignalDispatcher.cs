using System;
using System.Collections.Generic;

namespace RENNOTIA.Messenger
{
    /// <summary>
    /// Sends signals by type: every listener added for a signal type T is called, in the order
    /// added, when T is broadcast. Listeners of other signal types are not called.
    /// </summary>
    public static class SignalDispatcher
    {
        static readonly Dictionary<Type, SignalListener> Listeners = new Dictionary<Type, SignalListener>();

        /// <summary>
        /// Adding the same listener twice makes it run twice per broadcast.
        /// </summary>
        public static void AddListener<T>(SignalListener listener) where T : InternalSignal
        {
            SignalListener current;
            Listeners.TryGetValue(typeof(T), out current);
            Listeners[typeof(T)] = current + listener;
        }

        /// <summary>
        /// Removes one registration of the listener (same method and target); a listener that was
        /// never added is ignored.
        /// </summary>
        public static void RemoveListener<T>(SignalListener listener) where T : InternalSignal
        {
            SignalListener current;
            if (Listeners.TryGetValue(typeof(T), out current))
            {
                Listeners[typeof(T)] = current - listener;
            }
        }

        /// <summary>
        /// Calls the listeners of T with the sender and the data. The listeners are read once
        /// beforehand, so one that adds or removes listeners while running changes only later
        /// broadcasts.
        /// </summary>
        public static void Broadcast<T>(object sender, object data) where T : InternalSignal
        {
            SignalListener listeners;
            if (Listeners.TryGetValue(typeof(T), out listeners) && listeners != null)
            {
                listeners(sender, new SignalArgument(data));
            }
        }
    }
}
