/*
 * Keeps one combined delegate per event name in a shared static dictionary: AddListener overloads
 * chain a handler onto it, RemoveListener unchains it and drops the name once no handler is left,
 * and TriggerEvent calls it. A trigger reaches the listeners only when the stored delegate is
 * exactly the Action type of its argument types; otherwise the cast yields null and nothing runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name (MyEventType). A listener and the trigger of one event take the same argument
/// types.
/// </summary>
public static class EventDispatcher
{
    private static Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler) { Remove(eventType, handler); }

    public static void TriggerEvent(string eventType)
    {
        Action handler = Get(eventType) as Action;
        if (handler != null) handler();
    }

    public static void TriggerEvent<T>(string eventType, T arg1)
    {
        Action<T> handler = Get(eventType) as Action<T>;
        if (handler != null) handler(arg1);
    }

    public static void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
    {
        Action<T, U> handler = Get(eventType) as Action<T, U>;
        if (handler != null) handler(arg1, arg2);
    }

    public static void TriggerEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Action<T, U, V> handler = Get(eventType) as Action<T, U, V>;
        if (handler != null) handler(arg1, arg2, arg3);
    }

    private static Delegate Get(string eventType)
    {
        Delegate handler;
        events.TryGetValue(eventType, out handler);
        return handler;
    }

    private static void Add(string eventType, Delegate handler)
    {
        // Combine with a null first delegate returns the handler itself, so the first listener
        // creates the entry; adding a listener of another Action type to a name already in use
        // throws, as Combine needs matching types.
        events[eventType] = Delegate.Combine(Get(eventType), handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        // Remove drops the last matching instance of the handler and leaves the chain as it is
        // when it holds none; an unknown name gives null here, so nothing is removed.
        Delegate rest = Delegate.Remove(Get(eventType), handler);
        if (rest == null) events.Remove(eventType);
        else events[eventType] = rest;
    }
}
