// Stands in for the Android native plug-in's event dispatcher (base of its singletons) and its listener delegate.
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction(CEvent e);

public class EventDispatcher : MonoBehaviour
{
    readonly Dictionary<string, List<EventHandlerFunction>> m_listeners = new Dictionary<string, List<EventHandlerFunction>>();

    public void addEventListener(string eventName, EventHandlerFunction handler)
    {
        List<EventHandlerFunction> list;
        if (!m_listeners.TryGetValue(eventName, out list))
        {
            m_listeners[eventName] = list = new List<EventHandlerFunction>();
        }
        list.Add(handler);
    }

    public void removeEventListener(string eventName, EventHandlerFunction handler)
    {
        List<EventHandlerFunction> list;
        if (m_listeners.TryGetValue(eventName, out list))
        {
            list.Remove(handler);
        }
    }

    /// <summary>Calls every listener of the event with the data; test code may call it too.</summary>
    public void dispatch(string eventName, object data)
    {
        List<EventHandlerFunction> list;
        if (!m_listeners.TryGetValue(eventName, out list))
        {
            return;
        }
        CEvent e = new CEvent(data);
        foreach (EventHandlerFunction handler in list.ToArray())
        {
            handler(e);
        }
    }
}
