// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4, EventHitBuilder): plain and silent; hits go nowhere.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder) { }
    public void LogScreen(string title) { }
}

public class EventHitBuilder
{
    public EventHitBuilder SetEventCategory(string category) { return this; }
    public EventHitBuilder SetEventAction(string action) { return this; }
    public EventHitBuilder SetEventLabel(string label) { return this; }
    public EventHitBuilder SetEventValue(long value) { return this; }
}
