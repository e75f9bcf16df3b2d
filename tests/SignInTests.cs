// Job 2, sign-in, behind the expiry check: the title's tap asks destination/info, then TitleTask's
// login runs WebRequestManager -> WebRequester -> HTTP -> the game-server stand-in -> ApiLogin, and
// its completion handler stores the account; an error_code answer takes WebRequestManager's normal
// or fatal error path.
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class SignInTests
{
	readonly GameServer m_server = TestServer.Instance;

	[Fact]
	public void NewAccountThenSavedAccountSignInOverHttp()
	{
		SignIn();

		// ApiNewLoginComplete stored the new account, the friend code and the hash header value.
		Assert.True(C.LoadUserInformation());
		Assert.False(string.IsNullOrEmpty(C.password));
		string friendCode = G.UserInfo.FriendCode;
		Assert.False(string.IsNullOrEmpty(friendCode));
		Assert.Equal(64, C.passwordHash.Length);

		// The saved account signs in again: the server knows the login code the client sent.
		G.UserInfo.FriendCode = null;
		C.passwordHash = null;
		TapTitle(StartTitle());
		Assert.True(RunUntil(() => G.UserInfo.FriendCode != null, 600));
		Assert.Equal(friendCode, G.UserInfo.FriendCode);
		Assert.Equal(64, C.passwordHash.Length);
	}

	[Fact]
	public void MaintenanceAnswerTakesTheFatalPathAndStopsSending()
	{
		TitleTask title = StartTitle();
		C.ClearUserInformation();
		m_server.FailNext("login", 104, "under maintenance");
		TapTitle(title);

		// 104 (maintenance) is fatal: the account is not stored and no request is sent any more.
		Assert.True(RunUntil(() => WebRequestManager.IsEmergenceFatalApiError, 600));
		Engine.RunFrames(10);
		Assert.False(C.LoadUserInformation());
		Assert.False(WebRequestManager.WebRequest(new LANRIVEX.Api.ApiLogin()));
		// What LoadTask does back at the title.
		WebRequestManager.ResetFatalApiError();
	}

	[Fact]
	public void NormalErrorLeavesTheTitleAbleToSignInAgain()
	{
		TitleTask title = StartTitle();
		C.ClearUserInformation();
		G.UserInfo.FriendCode = null;
		int answered = m_server.Answered("login");
		m_server.FailNext("login", 242, "link account not found");
		TapTitle(title);
		Assert.True(RunUntil(() => m_server.Answered("login") > answered, 600));
		Engine.RunFrames(20);
		Assert.False(WebRequestManager.IsEmergenceFatalApiError);
		Assert.Null(G.UserInfo.FriendCode);

		// TitleTask's error handler stopped waiting, so the next login request is handled.
		G.taskScheduler.PostMessage(TaskType.TitleTask, TitleTask.MessageID_LoginRequest);
		Assert.True(RunUntil(() => G.UserInfo.FriendCode != null, 600));
	}
}
