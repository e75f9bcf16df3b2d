// Options on their screens: the home header's menu button adds the option task, whose top menu opens;
// its sound button opens the sound panel, whose music slider sets the volume and whose close saves it;
// its profile button opens the profile panel with its stone captions, where a blank name is put back
// and a new one goes to the server and into the header; closing all lets the header release the option task
// and enable its back button. Its inquiry button opens the contact page with the player's details,
// closing the page returns to the menu, and its notices button loads the notices page from the portal.
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class OptionScreenTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;
	readonly List<string> m_exceptions = new List<string>();

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) m_exceptions.Add(text + "\n" + stack);
	}

	/// <summary>The home the sign-in reaches, then the header's menu button; the top menu is up once its open tween ends.</summary>
	Transform OpenOptions()
	{
		SignInToHome();
		// The player's own figure stands in the lobby once its exterior is in.
		Assert.True(Wait(() => ((QuestTask)G.taskScheduler.GetTask(TaskType.QuestTask)).GetMyRoomMemberInfo()?.Component != null));
		Application.logMessageReceived += OnLog;

		GameObject.Find("Grp_header").transform.Find("Btn_menu").SendMessage("OnClick");
		OptionTopComponent top = null;
		Assert.True(Wait(() => (top = Object.FindObjectOfType<OptionTopComponent>()) != null && top.currentMenuState == OptionTopComponent.eCurrentMenuState.Top && !top.isAnimated, 5),
			string.Join("\n", m_exceptions));
		return top.transform;
	}

	static void Tap(Transform panel, string path)
	{
		panel.Find(path).SendMessage("OnClick");
	}

	[Fact]
	public void TheMusicSliderSetsTheVolumeAndClosingTheSoundPanelSavesIt()
	{
		Transform top = OpenOptions();
		Tap(top, "Btn_sound");
		Transform sound = Object.FindObjectOfType<OptionSoundComponent>().transform;
		Assert.True(Wait(() => sound.Find("Collision").gameObject.activeSelf, 5));

		var slider = sound.Find("Grp_bgm/Sld_volume").GetComponent<UISlider>();
		Assert.Equal(G.audioManager.ConvertDecibelToLinearValue(eVOLUME.BGM), slider.value, 4);
		slider.value = 0f;
		Assert.Equal(AudioManager.MIN_VOLUME, G.audioManager.GetVolume(eVOLUME.BGM));
		Assert.True(sound.Find("Grp_bgm/Spr_off").gameObject.activeSelf);
		Assert.False(sound.Find("Grp_bgm/Spr_on").gameObject.activeSelf);

		Tap(sound, "Btn_close");
		Assert.True(Wait(() => !sound.Find("Collision").gameObject.activeSelf, 5));
		Assert.Equal(AudioManager.MIN_VOLUME, LANRIVEX.Utils.TerminalStorageParamator.Load("BGMVolume", 0f));
		Assert.Equal(OptionTopComponent.eCurrentMenuState.Top, top.GetComponent<OptionTopComponent>().currentMenuState);
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void ABlankNameIsPutBackAndANewNameGoesToTheServerAndTheHeader()
	{
		Transform top = OpenOptions();
		string me = G.UserInfo.FriendCode;
		Tap(top, "Btn_profile");
		OptionProfileComponent profile = Object.FindObjectOfType<OptionProfileComponent>();
		Assert.True(Wait(() => profile.profile != null && profile.transform.Find("Collision").gameObject.activeSelf, 5));
		Assert.Equal("クリスタル", profile.transform.Find("Lbl_totalStoneCaption").GetComponent<UILabel>().text);
		Assert.Equal("購入したクリスタル", profile.transform.Find("Lbl_chargedStoneCaption").GetComponent<UILabel>().text);
		Assert.Equal("無償付与クリスタル", profile.transform.Find("Lbl_freeStoneCaption").GetComponent<UILabel>().text);
		var name = profile.transform.Find("Inp_name").GetComponent<UIInput>();
		string first = G.UserInfo.username;
		Assert.Equal(first, name.label.text);

		name.value = "   ";
		name.Submit();
		Assert.Equal(G.UserInfo.username, name.value);

		name.value = "Hero";
		name.Submit();
		Assert.True(Wait(() => s_server.Profile(me)[0] == "Hero", 5));
		Assert.True(Wait(() => GameObject.Find("Grp_header").transform.Find("Grp_playerName/Lbl_name").GetComponent<UILabel>().text == "Hero", 5));
		Assert.Equal("Hero", G.UserInfo.username);
		// The lobby's own profile shows it too, and a later comment still reaches the server.
		Assert.True("Hero" == Object.FindObjectOfType<LobbyPlayerProfileComponent>().transform.Find("Grp_profile/Lbl_name").GetComponent<UILabel>().text, string.Join("\n", m_exceptions));
		var comment = profile.transform.Find("Inp_comment").GetComponent<UIInput>();
		comment.value = "Hello";
		comment.Submit();
		Assert.True(Wait(() => s_server.Profile(me)[1] == "Hello" && G.UserInfo.usercomment == "Hello", 5));
		// The first name typed back goes to the server, and a blank comment puts back the last one sent.
		name.value = first;
		name.Submit();
		Assert.True(Wait(() => s_server.Profile(me)[0] == first, 5));
		comment.value = " ";
		comment.Submit();
		Assert.Equal("Hello", comment.value);

		// Closing all closes the profile, then the menu, and the header releases the option task.
		// The menu takes no tap until the profile's open tween has ended.
		Assert.True(Wait(() => !top.GetComponent<OptionTopComponent>().isAnimated, 5));
		Tap(top, "Btn_closeAll");
		Assert.True(Wait(() => !G.taskScheduler.IsTask(TaskType.OptionTask), 5));
		// The header's back button, disabled while the menu was open, is enabled again.
		Assert.True(GameObject.Find("Grp_header").transform.Find("Btn_back").GetComponent<UIButton>().isEnabled);
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void TheInquiryButtonOpensTheContactPageAndClosingItReturnsToTheMenuWhoseNoticesButtonLoadsTheNoticesPage()
	{
		Transform top = OpenOptions();
		Tap(top, "Btn_inquiry");
		Assert.True(Wait(() => GameObject.Find("Grp_webview") != null, 5));
		Transform dialog = GameObject.Find("Grp_webview").transform;
		var page = dialog.Find("Wgt_page").GetComponent<WebViewController>();
		Assert.True(Engine.RunUntil(() => page.IsLoading, 30));
		string url = page.GetComponent<UniWebView>().url;
		Assert.StartsWith(G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["contactform"] + "&userid=", url);
		Assert.True(url.Contains("&username=Player&appversion=1&"), url);
		Assert.Equal(OptionTopComponent.eCurrentMenuState.Inquiry, top.GetComponent<OptionTopComponent>().currentMenuState);

		dialog.Find("Btn_ok").SendMessage("OnClick");
		Assert.True(Wait(() => top.GetComponent<OptionTopComponent>().currentMenuState == OptionTopComponent.eCurrentMenuState.Top && !top.GetComponent<OptionTopComponent>().isAnimated, 5));

		// The notices button loads the notices page from the portal.
		int served = s_server.Answered("news");
		Tap(top, "Btn_information");
		Assert.True(Wait(() => GameObject.Find("Grp_webview") != null, 5));
		page = GameObject.Find("Grp_webview").transform.Find("Wgt_page").GetComponent<WebViewController>();
		Assert.True(Engine.RunUntil(() => page.IsLoading, 30));
		Assert.True(Wait(() => !page.IsLoading), "the page did not load");
		Assert.Equal(G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["information"], page.GetComponent<UniWebView>().url);
		Assert.Equal(served + 1, s_server.Answered("news"));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}
}
