// Job 2, sign-in, behind the expiry check: the title's tap asks destination/info, then TitleTask's
// login runs WebRequestManager -> WebRequester -> HTTP -> the game-server stand-in -> ApiLogin, and
// its completion handler stores the account; an error_code answer takes WebRequestManager's normal
// or fatal error path.
using System.Linq;
using System.Reflection;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class SignInTests
{
	static readonly GameServer s_server = TestServer.Instance;

	[Fact]
	public void NewAccountThenSavedAccountSignInOverHttp()
	{
		TapTitleWithNoSavedUser();

		// ApiNewLoginComplete stored the new account, the friend code and the hash header value,
		// and the constants call that follows it ran.
		Assert.True(C.LoadUserInformation());
		Assert.False(string.IsNullOrEmpty(C.password));
		string friendCode = G.UserInfo.FriendCode;
		Assert.False(string.IsNullOrEmpty(friendCode));
		Assert.Equal(64, C.passwordHash.Length);
		Assert.Equal("1", Constants.VERSION);

		// The saved account signs in again: the server knows the login code the client sent.
		G.UserInfo.FriendCode = null;
		C.passwordHash = null;
		TapTitle(StartTitle());
		Assert.True(Engine.RunUntil(() => G.UserInfo.FriendCode != null, 600));
		Assert.Equal(friendCode, G.UserInfo.FriendCode);
		Assert.Equal(64, C.passwordHash.Length);
	}

	[Fact]
	public void MaintenanceAnswerOpensTheFatalDialogThenGoesBackToTitle()
	{
		TitleTask title = StartTitle();
		C.ClearUserInformation();
		s_server.FailNext("login", 104, "under maintenance");
		TapTitle(title);

		Assert.True(Engine.RunUntil(() => OpenDialogWith("under maintenance") != null, 600));
		Assert.True(WebRequestManager.IsEmergenceFatalApiError);
		Assert.False(C.LoadUserInformation());

		// Closing the dialog goes back to the title, where LoadTask clears the fatal state.
		UIButton close = OpenDialogWith("under maintenance").GetComponentsInChildren<UIButton>().First(b => b.gameObject.name == "button0");
		EventDelegate.Execute(close.onClick);
		Assert.True(Engine.RunUntil(() => !WebRequestManager.IsEmergenceFatalApiError, 600));
	}

	[Fact]
	public void UnknownSavedAccountTakesTheNormalErrorPath()
	{
		TapTitleWithNoSavedUser();
		C.RegisterNewUserInformation("nobody", C.password, C.confirmationCode);
		G.UserInfo.FriendCode = null;

		// error_code 139 (user not found) is not fatal: TitleTask's handler offers transfer or a new play.
		TapTitle(StartTitle());
		Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<CommonModalWindowComponent>().Any(w => w.gameObject.activeSelf), 600));
		Assert.False(WebRequestManager.IsEmergenceFatalApiError);
		Assert.Null(G.UserInfo.FriendCode);
	}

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
	/// The title panel's tap (PnlTitleComponent.PushTitle = OnPushTitle): it asks destination/info,
	/// then posts MessageID_LoginRequest. The end-of-service title has no such panel, so the test taps.
	/// </summary>
	static void TapTitle(TitleTask title)
	{
		typeof(TitleTask).GetMethod("OnPushTitle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, null);
	}

	static void TapTitleWithNoSavedUser()
	{
		TitleTask title = StartTitle();
		C.ClearUserInformation();
		G.UserInfo.FriendCode = null;
		TapTitle(title);
		Assert.True(Engine.RunUntil(() => G.UserInfo.FriendCode != null && C.LoadUserInformation(), 600));
	}

	/// <summary>The open dialog showing the text, or null.</summary>
	static CommonModalWindowComponent OpenDialogWith(string text)
	{
		return Object.FindObjectsOfType<CommonModalWindowComponent>().FirstOrDefault(w => w.gameObject.activeSelf
			&& w.GetComponentsInChildren<UILabel>(true).Any(l => l.text != null && l.text.Contains(text)));
	}
}
