// Stand-in for the Metaps analytics SDK: an analytics service is not rebuilt; events are only logged.
public static class MetapsAnalyticsScript
{
	public static void TrackEvent(string category, string name)
	{
		UnityEngine.Debug.Log("[analytics] " + category + " " + name);
	}
}
