// Replacements of the Android plug-in's classes that the scripts use: a component that hands
// events to its listeners, a score record, and the connection result codes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher : MonoBehaviour
{
	readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

	public void addEventListener(string eventName, Action<object> handler)
	{
		if (!listeners.ContainsKey(eventName))
		{
			listeners[eventName] = new List<Action<object>>();
		}
		listeners[eventName].Add(handler);
	}

	public void dispatch(string eventName, object data)
	{
		if (listeners.TryGetValue(eventName, out List<Action<object>> handlers))
		{
			foreach (Action<object> handler in handlers.ToArray())
			{
				handler(data);
			}
		}
	}
}

public class GPScore
{
}

public enum GooglePlayConnectionResultCode
{
	SUCCESS
}
