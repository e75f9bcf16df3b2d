// Job 7 behind the expiry check: an arena result the game-server stand-in records waits unread, and
// the next login of the same account opens the arena unread-reward screen with it.
using System.Reflection;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class ArenaUnreadTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void ArenaResultWaitsUnreadForTheNextLogin()
	{
		TestGame.SignIn();
		s_server.AddArenaResult(C.loginCode, true);

		// The saved account signs in again (its login goes on through the account SDK, which the
		// test signs in with a token of its own): login's response_cache carries the result, and
		// the login task opens the arena unread-reward screen instead of the lobby.
		var auth = (AndroidJavaClass)typeof(G).Assembly.GetType("AndroidJavaUtil").GetMethod("LinkAuth").Invoke(null, null);
		auth.CallStatic("setLinkAuthToken", null, "arena-test");
		try
		{
			G.UserInfo.FriendCode = null;
			TestGame.TapTitle(TestGame.StartTitle());
			Assert.True(TestGame.Wait(() => G.taskScheduler.IsTask(TaskType.ArenaUnreadRewordTask)));
		}
		finally
		{
			LinkAuth.ClearLinkAuthToken();
		}
		var task = G.taskScheduler.GetTask(TaskType.ArenaUnreadRewordTask);
		var args = (ArenaUnreadRewordTask.EntryArgs)typeof(ArenaUnreadRewordTask).GetField("args", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);
		ArenaResultData shown = args.ArenaUnreadReword;
		Assert.True(shown.Info.IsWin);
		Assert.Equal(1500, shown.Result.ArenaRateBefore);
		Assert.Equal(1520, shown.Result.ArenaRateAfter);
		Assert.Equal(10u, shown.Entry.Count);
		Assert.Equal(20u, shown.Win.Count);
	}
}
