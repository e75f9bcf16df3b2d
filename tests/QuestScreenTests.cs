// Quests on their screens: the lobby opened by the footer's quest message, the quest top, the area
// list and the stage list filled from the game-server stand-in's active stages, and the stage
// detail opened by tapping a stage; a start check with too little stamina stops at its dialog.
// Each starts the program as the scene does and adds the tasks the title's sign-in adds.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class QuestScreenTests : System.IDisposable
{
	public void Dispose()
	{
		TestServer.Instance.StartStamina = null;
		TestServer.Instance.StartFreeStones = 0;
		Engine.Reset();
	}

	internal static T Wait<T>(System.Func<T, bool> ready) where T : Object
	{
		T found = null;
		Assert.True(TestGame.Wait(() => (found = Object.FindObjectOfType<T>()) != null && ready(found), 10), typeof(T).Name);
		return found;
	}

	internal static void Tap(Transform part)
	{
		part.gameObject.SendMessage("OnClick");
	}

	internal static string Text(Component panel, string path)
	{
		return panel.transform.Find(path).GetComponent<UILabel>().text;
	}

	internal static List<Transform> Banners(Component panel)
	{
		return panel.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().Where(b => b.gameObject.activeSelf).ToList();
	}

	/// <summary>
	/// A player past the tutorial signs in to the home, taps the lobby's quest button, free play and
	/// the first area.
	/// </summary>
	internal static QuestStageSelectComponent OpenStageList()
	{
		TestGame.SignInToHome();
		LobbyScreenComponent lobby = Wait<LobbyScreenComponent>(l => l.IsOpened);
		Tap(lobby.transform.Find("Grp_quest/Btn_quest"));
		QuestPlayStyleSelectConponent top = Wait<QuestPlayStyleSelectConponent>(t => true);
		Engine.RunFrames(10);
		Tap(top.transform.Find("Btn_freePlay"));
		QuestAreaSelectComponent areas = Wait<QuestAreaSelectComponent>(a => Banners(a).Count > 0);
		Engine.RunFrames(10);
		Assert.Equal(new[] { "はじまりの森" }, Banners(areas).Select(b => Text(b, "Lbl_areaName")).ToArray());
		Tap(Banners(areas)[0]);
		QuestStageSelectComponent stages = Wait<QuestStageSelectComponent>(s => Banners(s).Count > 0);
		Engine.RunFrames(10);
		return stages;
	}

	[Fact]
	public void TheStageListShowsTheServersStagesAndATapOpensTheStageDetail()
	{
		QuestStageSelectComponent stages = OpenStageList();

		// Highest sort order first; 1002 and 1003 are not among the server's active stages, so they are locked.
		List<Transform> banners = Banners(stages);
		Assert.Equal(new[] { "森のぬし", "森の奥", "はじまりの森" }, banners.Select(b => Text(b, "Lbl_title")).ToArray());
		Assert.True(banners[1].Find("Spr_lock").gameObject.activeSelf);
		Assert.False(banners[1].GetComponent<UIButton>().isEnabled);
		Assert.True(banners[2].Find("Spr_new").gameObject.activeSelf);
		Assert.Equal("5", Text(banners[2], "Lbl_stamina"));

		// The locked stage does not answer; the open one passes the start check to its detail.
		Tap(banners[1]);
		Engine.RunFrames(10);
		Assert.Null(Object.FindObjectOfType<QuestStageDetailComponent>());
		Tap(banners[2]);
		QuestStageDetailComponent detail = Wait<QuestStageDetailComponent>(d => Text(d, "Grp_stageBanner/Lbl_title").Length > 0);

		StageData stage = StageData.Get(1001);
		Assert.Equal(stage.name, Text(detail, "Grp_stageBanner/Lbl_title"));
		Assert.Equal(stage.stamina.ToString(), Text(detail, "Grp_stageBanner/Lbl_stamina"));
		Assert.Equal("100", Text(detail, "Grp_bossDetail/Lbl_recommendPower"));
		Assert.Equal(stage.limit_turn.ToString(), Text(detail, "Grp_bossDetail/Lbl_limitTurn"));
		// Single play: its start button shows, the room's do not.
		Assert.True(detail.transform.Find("Grp_freePlayButtons").gameObject.activeSelf);
		Assert.False(detail.transform.Find("Grp_teamPlayButtons").gameObject.activeSelf);
	}

	[Fact]
	public void TooLittleStaminaStopsAtTheStoneShortDialogAndBackReturnsToTheList()
	{
		// The player has spent stamina below the stage's 5 and has no stones to refill it.
		TestServer.Instance.StartStamina = 2;
		QuestStageSelectComponent stages = OpenStageList();

		Tap(Banners(stages)[2]);
		Engine.RunFrames(10);

		GameObject dialog = GameObject.Find("Grp_modal");
		Assert.True(dialog.activeSelf);
		Assert.EndsWith(String.ConvertString((uint)StringsID.QUEST_158), dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text);
		Assert.Null(Object.FindObjectOfType<QuestStageDetailComponent>());

		// Back closes the dialog and the start check returns to the stage list.
		Tap(dialog.transform.Find("Grp_buttons2/Btn_0"));
		Wait<QuestStageSelectComponent>(s => s != stages && Banners(s).Count == 3);
		Assert.True(Engine.RunUntil(() => !dialog.activeSelf, 30));
		Assert.Null(Object.FindObjectOfType<QuestStageDetailComponent>());
		Assert.Equal((ushort)2, G.UserInfo.stamina);
	}

	[Fact]
	public void ShortStaminaWithEnoughStonesIsRefilledForStonesAndTheStageDetailOpens()
	{
		TestServer.Instance.StartStamina = 2;
		TestServer.Instance.StartFreeStones = 5;
		QuestStageSelectComponent stages = OpenStageList();
		string me = G.UserInfo.FriendCode;

		Tap(Banners(stages)[2]);
		Engine.RunFrames(10);
		GameObject ask = GameObject.Find("Grp_stoneModal");
		Assert.True(ask.activeSelf);
		Assert.Equal("5", ask.transform.Find("Lbl_stone").GetComponent<UILabel>().text);
		Assert.EndsWith(String.ConvertString((uint)StringsID.QUEST_153), Text(ask.transform, "Lbl_text"));

		// Its OK pays the stones for the stamina; the result's OK goes on to the stage detail.
		Tap(ask.transform.Find("Grp_buttons2/Btn_1"));
		GameObject result = null;
		Assert.True(TestGame.Wait(() => (result = GameObject.Find("Grp_modal")) != null
			&& Text(result.transform, "Lbl_text").EndsWith(String.ConvertString((uint)StringsID.QUEST_157))));
		Tap(result.transform.Find("Grp_buttons1/Btn_0"));
		Wait<QuestStageDetailComponent>(d => Text(d, "Grp_stageBanner/Lbl_title").Length > 0);
		Assert.True(TestServer.Instance.FreeStones(me) < 5);
		Assert.True(G.UserInfo.stamina >= StageData.Get(1001).stamina);
	}
}
