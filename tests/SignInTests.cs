// Job 2, sign-in, behind the expiry check: the title's tap asks destination/info, then TitleTask's
// login runs WebRequestManager -> WebRequester -> HTTP -> the server stand-in -> ApiLogin, and the
// completion handler stores the account; an error_code answer takes WebRequestManager's error paths.
using System.Reflection;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class SignInTests
{
	static readonly GameServer s_server = TestServer.Instance;

	/// <summary>Starts the game as the scene does and runs frames until the (end-of-service) title is up.</summary>
	static TitleTask StartTitle()
	{
		Engine.Reset();
		new GameObject("GameMainObject").AddComponent<GameMainObject>();
		Assert.True(Engine.RunUntil(() => G.taskScheduler.IsTask(TaskType.TitleTask), 300));
		Engine.RunFrames(10);
		TitleFlagController.SetVisited(eTITLEFLAG.AGREEMENT);
		return (TitleTask)G.taskScheduler.GetTask(TaskType.TitleTask);
	}

	/// <summary>
	/// The title panel's tap (PnlTitleComponent.PushTitle = OnPushTitle), which asks destination/info and
	/// then posts MessageID_LoginRequest; the end-of-service title has no such panel, so the test taps.
	/// </summary>
	static void TapTitle(TitleTask title)
	{
		typeof(TitleTask).GetMethod("OnPushTitle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, null);
	}

	[Fact]
	public void NewAccountThenSavedAccountSignInOverHttp()
	{
		TapTitleWithNoSavedUser();

		Assert.True(C.LoadUserInformation());
		Assert.False(string.IsNullOrEmpty(C.password));
		string friendCode = G.UserInfo.FriendCode;
		Assert.False(string.IsNullOrEmpty(friendCode));
		Assert.Equal(64, C.passwordHash.Length);
		Assert.Equal("1", Constants.VERSION);

		// The saved account signs in again: the server knows the login code the client stored.
		G.UserInfo.FriendCode = null;
		C.passwordHash = null;
		TapTitle(StartTitle());
		Assert.True(Engine.RunUntil(() => G.UserInfo.FriendCode != null, 600));
		Assert.Equal(friendCode, G.UserInfo.FriendCode);
		Assert.Equal(WebRequestManager.SHA256(C.password + LastHashkey()), C.passwordHash);
	}

	[Fact]
	public void MaintenanceAnswerOpensTheFatalDialogAndGoesBackToTitle()
	{
		TitleTask title = StartTitle();
		C.ClearUserInformation();
		s_server.FailNext("login", 104, "under maintenance");
		TapTitle(title);

		Assert.True(Engine.RunUntil(() => WebRequestManager.IsEmergenceFatalApiError && SystemDialogText() != null, 600));
		Assert.Contains("under maintenance", SystemDialogText());
		Assert.False(C.LoadUserInformation());

		PressSystemDialogButton();
		Assert.True(Engine.RunUntil(() => !WebRequestManager.IsEmergenceFatalApiError, 600));
	}

	[Fact]
	public void UnknownSavedAccountTakesTheNormalErrorPath()
	{
		TapTitleWithNoSavedUser();
		C.RegisterNewUserInformation("nobody", C.password, C.confirmationCode);
		G.UserInfo.FriendCode = null;

		TapTitle(StartTitle());
		// error_code 139 (user not found) is not fatal: TitleTask's error handler offers transfer or new play.
		Assert.True(Engine.RunUntil(() => ModalDialog() is CommonTwoButtonWindowData, 600));
		Assert.False(WebRequestManager.IsEmergenceFatalApiError);
		Assert.Null(G.UserInfo.FriendCode);
	}

	static void TapTitleWithNoSavedUser()
	{
		TitleTask title = StartTitle();
		C.ClearUserInformation();
		G.UserInfo.FriendCode = null;
		TapTitle(title);
		Assert.True(Engine.RunUntil(() => G.UserInfo.FriendCode != null && C.LoadUserInformation(), 600));
	}
}
