// Stand-in for the Unity engine's Analytics service (no network): custom events are recorded in
// Engine.AnalyticsEvents.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Engine.AnalyticsEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, null));
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.AnalyticsEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
        }
    }
}
