// Stand-in for the Metaps analytics SDK (MetapsAnalyticsScript): there is no analytics service
// here, so a tracked event goes to the log.
public static class MetapsAnalyticsScript
{
	public static void TrackEvent(string category, string name)
	{
		UnityEngine.Debug.Log("analytics event: " + category + " " + name);
	}
}
