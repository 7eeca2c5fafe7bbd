// Stand-in for the "Advanced C# Messenger" plug-in: a broadcast messenger keyed by event name.
using System;
using System.Collections.Generic;

/// <summary>
/// One static table maps each event name to a single combined delegate, and the three generic front
/// ends add, remove and fetch listeners through it, raising ListenerException or BroadcastException
/// on a signature mismatch. Unlike the plug-in, whose default mode requires a listener,
/// broadcasting an event that nobody listens to is silent here.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>The event table shared by Messenger, Messenger&lt;T&gt; and Messenger&lt;T,U&gt;.</summary>
internal static class MessengerInternal
{
	// Every Broadcast without a mode (e.g. "store_purchased_happyhour", "AddTurnCount") is sent
	// where no listener may be registered, so a missing listener is not an error by default.
	public const MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Delegate handler)
	{
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d) && d != null && d.GetType() != handler.GetType())
			throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, TypeName(d.GetType()), TypeName(handler.GetType())));
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	public static void RemoveListener(string eventType, Delegate handler)
	{
		Delegate d;
		// Removing from an event with no listeners just returns here, where the plug-in throws a
		// ListenerException.
		if (!eventTable.TryGetValue(eventType, out d) || d == null)
			return;
		if (d.GetType() != handler.GetType())
			throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType, TypeName(d.GetType()), TypeName(handler.GetType())));
		d = Delegate.Remove(d, handler);
		if (d == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = d;
	}

	/// <summary>The listeners of eventType as T, or null when there are none (allowed unless mode requires one).</summary>
	public static T GetListeners<T>(string eventType, MessengerMode mode) where T : Delegate
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d) || d == null)
		{
			if (mode == MessengerMode.REQUIRE_LISTENER)
				throw new BroadcastException(string.Format("Broadcasting message {0} but no listener found.", eventType));
			return null;
		}
		T callback = d as T;
		if (callback == null)
			throw new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster ({1} instead of {2}).", eventType, TypeName(d.GetType()), TypeName(typeof(T))));
		return callback;
	}

	static string TypeName(Type type)
	{
		if (!type.IsGenericType)
			return type.Name;
		string name = type.Name.Substring(0, type.Name.IndexOf('`'));
		return name + "<" + string.Join(",", Array.ConvertAll(type.GetGenericArguments(), TypeName)) + ">";
	}
}

public class BroadcastException : Exception
{
	public BroadcastException(string msg) : base(msg) { }
}

public class ListenerException : Exception
{
	public ListenerException(string msg) : base(msg) { }
}

public static class Messenger
{
	public static void AddListener(string eventType, Callback handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, MessengerMode mode)
	{
		Callback callback = MessengerInternal.GetListeners<Callback>(eventType, mode);
		if (callback != null)
			callback();
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1)
	{
		Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		Callback<T> callback = MessengerInternal.GetListeners<Callback<T>>(eventType, mode);
		if (callback != null)
			callback(arg1);
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2)
	{
		Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
	{
		Callback<T, U> callback = MessengerInternal.GetListeners<Callback<T, U>>(eventType, mode);
		if (callback != null)
			callback(arg1, arg2);
	}
}
