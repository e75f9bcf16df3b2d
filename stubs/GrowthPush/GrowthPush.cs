// Stand-in for the GrowthPush push-notification SDK: the environment setting the game names.
public static class GrowthPush
{
	public enum Environment { Unknown, Development, Production }
}
