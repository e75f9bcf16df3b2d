// Stand-in for the community SDK bridge (an outside service that opens the game's official
// community board). There is no such service here: opening the board is only logged.
public static class CommunityBridge
{
	public static void officialCommunityHandler()
	{
		UnityEngine.Debug.Log("CommunityBridge: official community opened");
	}
}
