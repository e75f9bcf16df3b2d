// The home and common UI screens: the home header and footer over the signed-in user's data,
// and a system dialog opened and answered as the code does (CommonUITask's message, the button's own
// click handler). Each starts from the home the sign-in reaches (TestGame.SignInToHome).
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class HomeScreenTests : System.IDisposable
{
	readonly ExceptionLog m_exceptions = new ExceptionLog();

	public void Dispose()
	{
		m_exceptions.Dispose();
		TestServer.Instance.StartStamina = null;
		Engine.Reset();
	}

	/// <summary>The part at the path under the screen's group (found by its name).</summary>
	static Transform Part(string group, string path)
	{
		return GameObject.Find(group).transform.Find(path);
	}

	/// <summary>The home the sign-in reaches; returns the home's task (QuestTask), whose header setting is current.</summary>
	static TaskBase OpenHome()
	{
		TestGame.SignInToHome();
		return G.taskScheduler.GetTask(TaskType.QuestTask);
	}

	static void Press(string group, string path)
	{
		Part(group, path).SendMessage("OnClick");
	}

	[Fact]
	public void HeaderShowsTheSignedInPlayerAndTheFooterMovesToItsTask()
	{
		OpenHome();

		Assert.Equal("Player", Part("Grp_header", "Grp_playerName/Lbl_name").GetComponent<UILabel>().text);
		Assert.Equal("1", Part("Grp_header", "Lbl_level").GetComponent<UILabel>().text);
		// A new player's full stamina (userbasedata's level 1) and the server's starting gold.
		Assert.Equal("20/20", Part("Grp_header", "Lbl_stamina").GetComponent<UILabel>().text);
		Assert.Equal(TestServer.Instance.StartGold.ToString(), Part("Grp_header", "Lbl_gold").GetComponent<UILabel>().text);
		Assert.Equal(G.UserInfo.stone.GetTotalStone().ToString(), Part("Grp_header", "Lbl_stone").GetComponent<UILabel>().text);
		// Unread service messages light the notice icon, as the message list posts it.
		Assert.False(Part("Grp_header", "Spr_new").gameObject.activeSelf);
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_SetNoticeIcon, true);
		Engine.RunFrames(1);
		Assert.True(Part("Grp_header", "Spr_new").gameObject.activeSelf);
		// The chat the header starts runs beside it.
		Assert.True(G.taskScheduler.IsTask(TaskType.ChatTask));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));

		Press("Grp_footer", "Btn_gacha");
		Assert.True(TestGame.Wait(() => G.taskScheduler.IsTask(TaskType.GachaTask)));
	}

	[Fact]
	public void BackRunsTheScreensOwnReturnActionUntilTheNextSetting()
	{
		TaskBase home = OpenHome();
		var pressed = new List<string>();
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(home, true, true, () => pressed.Add("setting")));
		HeaderFooterTask.SetReturnButton(() => pressed.Add("screen"));
		Engine.RunFrames(2);

		Press("Grp_header", "Btn_back");
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(home, true, true, () => pressed.Add("next")));
		Engine.RunFrames(2);
		Press("Grp_header", "Btn_back");

		Assert.Equal(new[] { "screen", "next" }, pressed);
	}

	[Fact]
	public void ALockedFooterMovesNowhereAndUnlockingKeepsTheFeatureLocks()
	{
		OpenHome();
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButtonAll, null);
		Engine.RunFrames(2);

		Press("Grp_footer", "Btn_gacha");
		Assert.False(TestGame.Wait(() => G.taskScheduler.IsTask(TaskType.GachaTask), 1));
		Assert.False(Part("Grp_header", "Btn_back").GetComponent<UIButton>().isEnabled);

		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_UnlockFooterButtonAll, null);
		Engine.RunFrames(2);
		Assert.True(Part("Grp_footer", "Btn_gacha").GetComponent<UIButton>().isEnabled);
		Assert.True(Part("Grp_header", "Btn_back").GetComponent<UIButton>().isEnabled);
		Assert.Equal(G.RestrictionFeature.IsUnlockArenaFeature, Part("Grp_footer", "Btn_arena").GetComponent<UIButton>().isEnabled);
		Assert.Equal(!G.RestrictionFeature.IsUnlockArenaFeature, Part("Grp_footer", "Btn_arena/Lock").gameObject.activeSelf);
	}

	[Fact]
	public void TheHeaderCountsDownToTheNextStaminaPointFromTheServersLastUpdate()
	{
		// Stamina below its 20, last updated by the server just now.
		TestServer.Instance.StartStamina = 10;
		OpenHome();
		UILabel stamina = Part("Grp_header", "Lbl_stamina").GetComponent<UILabel>();
		UILabel countdown = Part("Grp_header", "Lbl_staminaTime").GetComponent<UILabel>();

		Assert.True(Engine.RunUntil(() => !string.IsNullOrEmpty(countdown.text), 90));
		Engine.RunFrames(45);

		Assert.Equal(G.UserInfo.stamina + "/20", stamina.text);
		Assert.StartsWith("2:5", countdown.text);
	}

	[Fact]
	public void SystemMessageOpensAndItsButtonRunsTheCallback()
	{
		OpenHome();
		bool closed = false;

		G.ShowSystemMessage("メンテナンスのお知らせ", () => closed = true);
		Engine.RunFrames(2);

		GameObject window = GameObject.Find("Grp_systemModal");
		Assert.EndsWith("メンテナンスのお知らせ", window.transform.Find("Lbl_text").GetComponent<UILabel>().text);
		// One button: the one-button row shows, captioned "close".
		Assert.True(window.transform.Find("Grp_buttons1").gameObject.activeSelf);
		Assert.False(window.transform.Find("Grp_buttons2").gameObject.activeSelf);
		Assert.Equal(LANRIVEX.Tables.String.ConvertString(720900u), window.transform.Find("Grp_buttons1/Btn_0/Lbl_caption").GetComponent<UILabel>().text);

		window.transform.Find("Grp_buttons1/Btn_0").gameObject.SendMessage("OnClick");
		Assert.True(closed);
		Assert.True(Engine.RunUntil(() => !window.activeSelf, 30));
		Assert.True(m_exceptions.Count == 0, string.Join("\n", m_exceptions));
	}

	[Fact]
	public void AnOkDialogRunsItsActionOnceItHasClosed()
	{
		OpenHome();
		bool ok = false;

		CommonUITask.ShowOkDialog("", "受け取りました", () => ok = true);
		Engine.RunFrames(2);
		GameObject window = GameObject.Find("Grp_modal");
		window.transform.Find("Grp_buttons1/Btn_0").gameObject.SendMessage("OnClick");

		Assert.False(ok);
		Assert.True(Engine.RunUntil(() => ok, 30));
		Assert.False(window.activeSelf);
	}
}
