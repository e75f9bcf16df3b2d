// Sign-in, and the transfer: the title's tap asks destination/info, then TitleTask's
// login runs WebRequestManager -> WebRequester -> HTTP -> the game-server stand-in -> ApiLogin; an
// error_code answer takes WebRequestManager's fatal path, or its normal path, which shows the error
// table's (api_error_config) dialog. The transfer: the options' account link records the device's
// link token for the account, and a fresh device's title transfer button restores it and signs in
// as the old account.
using System.Reflection;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class SignInTests
{
	readonly GameServer m_server = TestServer.Instance;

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
	public void ASavedAccountTheServerDoesNotKnowIsOfferedTheTransferOrANewStart()
	{
		TitleTask title = StartTitle();
		C.RegisterNewUserInformation("unknownlogincode", "password", "code0000");
		TapTitle(title);

		// user_not_found (139) on the login screen: no error table dialog, TitleTask's own choice.
		GameObject dialog = null;
		Assert.True(Wait(() => (dialog = GameObject.Find("Grp_modal")) != null && dialog.activeInHierarchy));
		Assert.EndsWith(G.stringsParamHolder.Param<string>(393319, 1), dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Assert.Equal("データ引き継ぎ", dialog.transform.Find("Grp_buttons2/Btn_0/Lbl_caption").GetComponent<UILabel>().text);
		Assert.Equal("はじめから", dialog.transform.Find("Grp_buttons2/Btn_1/Lbl_caption").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("Grp_systemModal"));
	}

	[Fact]
	public void AnErrorAnswerShowsItsDialogAndTheHomeGoesOn()
	{
		SignInToHome();
		Transform lobby = Object.FindObjectOfType<LobbyScreenComponent>().transform;
		m_server.FailNext("mission/list", 220, "invalid parameters");
		lobby.Find("Btn_mission").SendMessage("OnClick");
		Assert.EndsWith("リクエストが正しくありません", CloseErrorDialog());

		// Closed, the lobby's button asks again and the list opens.
		Assert.True(Wait(() => Object.FindObjectOfType<LobbyScreenComponent>().IsOpened));
		lobby.Find("Btn_mission").SendMessage("OnClick");
		Assert.True(Wait(() => Object.FindObjectOfType<MissionTopComponent>() != null && Object.FindObjectOfType<MissionTopComponent>().IsOpend));
	}

	[Fact]
	public void AFailedLinkRegistrationAtSignInIsReportedInsteadOfWaitingForEver()
	{
		TitleTask title = StartTitle();
		string[] account = m_server.AccountOf(m_server.AddPlayer("Unlinked"));
		C.RegisterNewUserInformation(account[0], account[1], account[2]);
		m_server.FailNext("user/register_link", 220, "invalid parameters");
		Login(title);
		Assert.EndsWith("リクエストが正しくありません", CloseErrorDialog());

		// The link login's error handler answers the title, which says the link login failed.
		GameObject dialog = null;
		Assert.True(Wait(() => (dialog = GameObject.Find("Grp_systemModal")) != null && dialog.activeInHierarchy
			&& dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text.EndsWith("LINK Login に失敗しました")));
	}

	[Fact]
	public void AnAccountLinkedInTheOptionsSignsInOnAFreshDeviceByTheTitlesTransferButton()
	{
		string friendCode = SignInToHome("Mover");
		string loginCode = m_server.AccountOf(friendCode)[0];
		int flags = LANRIVEX.Utils.TerminalStorageParamator.Load("tutorial", 0);
		try
		{
			// The header's menu opens the options; its account link registers and connects the device's token.
			GameObject.Find("Grp_header").transform.Find("Btn_menu").SendMessage("OnClick");
			OptionTopComponent top = null;
			Assert.True(Wait(() => (top = Object.FindObjectOfType<OptionTopComponent>()) != null && top.currentMenuState == OptionTopComponent.eCurrentMenuState.Top && !top.isAnimated));
			int links = m_server.Answered("user/register_link");
			top.transform.Find("Btn_accountLink").SendMessage("OnClick");
			Assert.True(Wait(() => m_server.Answered("user/register_link") > links));
			Engine.RunFrames(10);

			// A fresh device: no saved user, no tutorial flags. Its title's transfer button restores the link.
			TitleTask title = StartTitle();
			C.ClearUserInformation();
			LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", 0);
			typeof(TitleTask).GetMethod("onTransferButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, null);
			Assert.True(Wait(() => C.LoadUserInformation() && C.loginCode == loginCode));

			// The title's tap signs in as the old account.
			G.UserInfo.FriendCode = null;
			TapTitle(title);
			Assert.True(Wait(() => G.UserInfo.FriendCode != null));
			Assert.Equal(friendCode, G.UserInfo.FriendCode);
		}
		finally
		{
			LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", flags);
		}
	}
}
