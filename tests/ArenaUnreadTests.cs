// Results and rewards behind the expiry check: an arena result the game-server stand-in records waits unread, and
// the next login of the same account opens the arena unread-reward screen with it; the screen's
// panels (rate, then the arena point boxes) run through on their own taps and OK button, and it ends
// in the lobby.
using System;
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class ArenaUnreadTests
{
	static readonly GameServer s_server = TestServer.Instance;

	/// <summary>The part at the path in the open panel of the given component, if it is open.</summary>
	internal static T Part<TPanel, T>(string path) where TPanel : Component where T : Component
	{
		TPanel panel = Object.FindObjectOfType<TPanel>();
		Transform part = panel == null ? null : panel.transform.Find(path);
		return part == null ? null : part.GetComponent<T>();
	}

	/// <summary>A tap on the result screen's tap-to-skip layer.</summary>
	internal static void TapToSkip()
	{
		Object.FindObjectOfType<BattleResultTapToSkipComponent>().transform.Find("Btn_tapToSkip").SendMessage("OnClick");
	}

	/// <summary>The stage result's reward panel (the drops' boxes): its OK button, once it shows, tapped.</summary>
	internal static void TapRewardOk()
	{
		Assert.True(Wait(() => Part<BattleResultRewardComponent, Transform>("Btn_ok")?.gameObject.activeInHierarchy == true, 30));
		Part<BattleResultRewardComponent, Transform>("Btn_ok").SendMessage("OnClick");
	}

	[Fact]
	public void ArenaResultWaitsUnreadAndTheNextLoginShowsItsRateAndPoints()
	{
		s_server.StartFeatures.Add(23);
		try
		{
			ResultAndPoints();
		}
		finally
		{
			s_server.StartFeatures.Remove(23);
		}
	}

	static void ResultAndPoints()
	{
		SignInToHome();
		s_server.AddArenaResult(C.loginCode, true);
		SignInAgain(TaskType.ArenaUnreadRewordTask);

		// The rate panel: the title and rank of the rate before, counting up to the rate after.
		Assert.True(Wait(() => Part<ArenaBattleResultRateComponent, UILabel>("Lbl_rate")?.text == "1,520"));
		var rate = Object.FindObjectOfType<ArenaBattleResultRateComponent>().transform;
		Assert.True(rate.Find("Grp_win").gameObject.activeSelf);
		Assert.False(rate.Find("Grp_lose").gameObject.activeSelf);
		Assert.Equal("ico_arena_rank_3", rate.Find("Spr_rankIcon").GetComponent<UISprite>().spriteName);
		// Rank 3's next rank (2) starts at 1550.
		Assert.Equal("1,550", rate.Find("Lbl_nextRate").GetComponent<UILabel>().text);
		TapToSkip();

		// The reward panel: a box for the entry points and one for the win points, opened in turn.
		Assert.True(Wait(() => Part<ArenaBattleResultRewardComponent, Transform>("Btn_ok")?.gameObject.activeInHierarchy == true));
		var reward = Object.FindObjectOfType<ArenaBattleResultRewardComponent>().transform;
		var boxes = reward.Find("Scroll_items/Grid_items").Cast<Transform>().ToList();
		Assert.Equal(2, boxes.Count);
		Assert.Equal("txt_rewardItemLabel_take", boxes[0].Find("Spr_title").GetComponent<UISprite>().spriteName);
		Assert.Equal("10", boxes[0].GetComponentInChildren<EtcItemIconComponent>().transform.Find("Lbl_count").GetComponent<UILabel>().text);
		Assert.Equal("txt_rewardItemLabel_win", boxes[1].Find("Spr_title").GetComponent<UISprite>().spriteName);
		Assert.Equal("20", boxes[1].GetComponentInChildren<EtcItemIconComponent>().transform.Find("Lbl_count").GetComponent<UILabel>().text);
		reward.Find("Btn_ok").SendMessage("OnClick");

		// The points collected, the screen goes on to the lobby; the result was read with that login.
		Assert.True(Wait(() => G.taskScheduler.IsTask(TaskType.QuestTask)));
		Assert.False(G.taskScheduler.IsTask(TaskType.ArenaUnreadRewordTask));
		Assert.Null(Object.FindObjectOfType<ArenaBattleResultRewardComponent>());

		// The arena top, from the home's footer, holds the points the result gave (10 + 20): the
		// home's answers (the stones among them) leave the arena points as they are.
		Transform arena = null;
		Assert.True(Wait(() => Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true
			&& (arena = Object.FindObjectOfType<FooterViewComponent>()?.transform.Find("Btn_arena")) != null && arena.GetComponent<UIButton>().isEnabled));
		Engine.RunFrames(10);
		arena.SendMessage("OnClick");
		ArenaTopComponent top = null;
		Assert.True(Wait(() => (top = Object.FindObjectOfType<ArenaTopComponent>()) != null && top.transform.Find("Grp_playerModel").childCount > 0));
		Assert.Equal("30", top.transform.Find("Lbl_arenaPoint").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ArenaLossBelowItsRankShowsTheRankLostAndOnlyTheEntryPoints()
	{
		SignInToHome();
		s_server.AddArenaResult(C.loginCode, false);
		SignInAgain(TaskType.ArenaUnreadRewordTask);

		// 1500 to 1480 leaves rank 3 (from 1500) for rank 4: the icon turns to 4 and the rate to
		// climb back is rank 3's own minimum.
		Assert.True(Wait(() => Part<ArenaBattleResultRateComponent, UILabel>("Lbl_rate")?.text == "1,480"));
		var rate = Object.FindObjectOfType<ArenaBattleResultRateComponent>().transform;
		Assert.True(rate.Find("Grp_lose").gameObject.activeSelf);
		Assert.False(rate.Find("Grp_win").gameObject.activeSelf);
		Assert.Equal("ico_arena_rank_4", rate.Find("Spr_rankIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal("1,500", rate.Find("Lbl_nextRate").GetComponent<UILabel>().text);
		TapToSkip();

		// A loss earns the entry points alone.
		Assert.True(Wait(() => Part<ArenaBattleResultRewardComponent, Transform>("Btn_ok")?.gameObject.activeInHierarchy == true));
		var boxes = Object.FindObjectOfType<ArenaBattleResultRewardComponent>().transform.Find("Scroll_items/Grid_items").Cast<Transform>().ToList();
		Assert.Equal("txt_rewardItemLabel_take", Assert.Single(boxes).Find("Spr_title").GetComponent<UISprite>().spriteName);
	}
}
