// The one short example: it plays the Unity engine's part at the start. It starts the game-server
// stand-in (reached as the HTTP proxy, so the code's server names lead to it), builds the start
// object the way the game scene would and runs frames; the program's log goes to the console.
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		using (GameServer.Start().UseAsProxy())
		{
			new GameObject("GameMainObject").AddComponent<GameMainObject>();
			Engine.RunFrames(args.Length > 0 ? int.Parse(args[0]) : 90);
		}
	}
}
