// Stand-in for the analytics plugin (not the real plugin, and no analytics service behind it): keeps the logged events.
using System.Collections.Generic;
using UnityEngine;

public class TSPlugin
{
    public static TSPlugin Instance { get; private set; }

    internal static void Reset()
    {
        Instance = new TSPlugin();
    }

    public readonly List<string> Events = new List<string>();

    public void LogEvent(string eventName, bool timed)
    {
        Events.Add(eventName);
        Debug.Log("Analytics event: " + eventName);
    }
}
