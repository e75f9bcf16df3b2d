// The one short example: it plays the Unity engine's part at the start. It builds the start object
// the way the game scene would and runs frames; the program's log goes to the console.
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// The game-server stand-in, reached through http_proxy by the code's server names.
		GameServer.Start().UseAsProxy();
		new GameObject("GameMainObject").AddComponent<GameMainObject>();
		Engine.RunFrames(args.Length > 0 ? int.Parse(args[0]) : 90);
	}
}
