// The game-server stand-in for the tests: one per test process, set as the HTTP proxy before the
// first request, so the program's server names reach it.
public static class TestServer
{
	public static readonly GameServer Instance = GameServer.Start().UseAsProxy();
}
