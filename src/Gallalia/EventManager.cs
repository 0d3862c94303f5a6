using System;
using System.Collections.Generic;

namespace Gallalia
{
    /// <summary>
    /// Event bus by name: listeners registered for a name receive the parameter of every dispatch of
    /// that name. Joey.EventManager hands out this same instance, so both share one listener table.
    /// </summary>
    public class EventManager
    {
        private static EventManager instance;
        public static EventManager Instance => instance ?? (instance = new EventManager());

        private readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

        public void AddEventListener(string eventName, Action<object> handler)
        {
            if (!listeners.TryGetValue(eventName, out List<Action<object>> list))
            {
                listeners[eventName] = list = new List<Action<object>>();
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void DispatchEvent(string eventName, object param)
        {
            if (!listeners.TryGetValue(eventName, out List<Action<object>> list))
            {
                return;
            }
            // Listeners of destroyed objects (left behind by a scene load) are dropped.
            list.RemoveAll(h => h.Target is UnityEngine.Object o && o == null);
            foreach (Action<object> handler in list.ToArray())
            {
                handler(param);
            }
        }
    }
}
