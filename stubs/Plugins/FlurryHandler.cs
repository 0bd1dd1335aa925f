// Stand-in for the Flurry analytics service: events are printed as [event] lines instead of being sent. Written from this project's callers.
using UnityEngine;

public static class FlurryHandler
{
	public static void LogEvent(string _name) { Engine.Out.WriteLine("[event] " + _name); }
	public static void LogEvent(string _name, string _key, string _value) { Engine.Out.WriteLine("[event] " + _name + " " + _key + "=" + _value); }
}
