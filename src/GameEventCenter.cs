/*
 * A static event bus keyed by Event_Type: each key holds one multicast delegate built with
 * Delegate.Combine and trimmed with Delegate.Remove. Broadcast casts that delegate to the Action
 * shape matching its arguments and invokes it only when the cast succeeds.
 */
using System;
using System.Collections.Generic;

public static class GameEventCenter
{
    static Dictionary<Event_Type, Delegate> events = new Dictionary<Event_Type, Delegate>();

    static void add(Event_Type type, Delegate callback)
    {
        events.TryGetValue(type, out Delegate d);
        // With no entry d is null and Combine returns the callback alone; listeners on one key
        // must share a delegate type, since Combine throws on a mismatch.
        events[type] = Delegate.Combine(d, callback);
    }

    static void remove(Event_Type type, Delegate callback)
    {
        if (events.TryGetValue(type, out Delegate d))
        {
            // Removing the last listener leaves null under the key, which Broadcast's cast then
            // skips.
            events[type] = Delegate.Remove(d, callback);
        }
    }

    public static void AddListener(Event_Type type, Action callback)
    {
        add(type, callback);
    }

    public static void AddListener<T>(Event_Type type, Action<T> callback)
    {
        add(type, callback);
    }

    public static void AddListener<T, U>(Event_Type type, Action<T, U> callback)
    {
        add(type, callback);
    }

    public static void RemoveListener(Event_Type type, Action callback)
    {
        remove(type, callback);
    }

    public static void RemoveListener<T>(Event_Type type, Action<T> callback)
    {
        remove(type, callback);
    }

    public static void RemoveListener<T, U>(Event_Type type, Action<T, U> callback)
    {
        remove(type, callback);
    }

    //移除该事件的所有监听
    public static void RemoveListener(Event_Type type)
    {
        events.Remove(type);
    }

    public static void Broadcast(Event_Type type)
    {
        if (events.TryGetValue(type, out Delegate d))
        {
            (d as Action)?.Invoke();
        }
    }

    public static void Broadcast<T>(Event_Type type, T arg)
    {
        // Broadcasting with type arguments unlike the registered listeners' makes the cast null,
        // so nothing runs.
        if (events.TryGetValue(type, out Delegate d))
        {
            (d as Action<T>)?.Invoke(arg);
        }
    }

    public static void Broadcast<T, U>(Event_Type type, T arg1, U arg2)
    {
        if (events.TryGetValue(type, out Delegate d))
        {
            (d as Action<T, U>)?.Invoke(arg1, arg2);
        }
    }
}
