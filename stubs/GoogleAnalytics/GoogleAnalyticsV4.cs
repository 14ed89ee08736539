// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4, EventHitBuilder): plain and silent; hits go nowhere.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder) { }
    public void LogScreen(string title) { }
}

public class EventHitBuilder
{
    private string _category;
    private string _action;
    private string _label;
    private long _value;

    public EventHitBuilder SetEventCategory(string category) { _category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { _action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { _label = label; return this; }
    public EventHitBuilder SetEventValue(long value) { _value = value; return this; }
}
