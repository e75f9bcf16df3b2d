// Job 16 on its screen: the lobby's mission list (MissionTopController, as QuestTask builds it,
// fills it from mission/list and opens it) shows the missions of the chosen tab as banners; a
// cleared mission's reward button asks mission/receive_reward, the reward panel shows what came,
// and closing it moves the mission out of the tab's unachieved list.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using UnityEngine;
using Xunit;
using static TestGame;

public class MissionScreenTests : System.IDisposable
{
	public void Dispose()
	{
		Engine.Reset();
	}

	static void Tap(Transform panel, string path)
	{
		panel.Find(path).gameObject.SendMessage("OnClick");
	}

	static List<Transform> ShownBanners(Transform top)
	{
		return top.Find("Scroll_banner/Grid_banner").Cast<Transform>().Where(b => b.gameObject.activeSelf).ToList();
	}

	[Fact]
	public void TheListShowsATabsMissionsAndAClearedOnesRewardIsReceived()
	{
		SignInWithCommonData();
		// The item icons' textures are art the stand-ins don't ship (their loads log an error); an exception is a fault.
		var errors = new List<string>();
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + stack); };
		Application.logMessageReceived += onLog;
		try
		{
			// QuestTask.OnCreateUIForMissionList, then its open: the list from mission/list, then the tween.
			var missions = new MissionTopController();
			missions.OnInitialize();
			bool listed = false;
			new RequestListupMissionList(ApiErrorConfig.eSCREENID.MISSION_TOP, () => { listed = true; missions.UpdateMissionList(G.UserInfo.ActiveMissions); }, null);
			Assert.True(Wait(() => listed), string.Join("\n", errors));
			missions.Open();
			Assert.True(Wait(() => missions.IsOpend, 5), string.Join("\n", errors));

			Transform top = Object.FindObjectOfType<MissionTopComponent>().transform;
			// The normal tab first: mission 1 is in progress, so no reward button; the daily tab's badge calls.
			List<Transform> banners = ShownBanners(top);
			Assert.Equal(new[] { "はじまりの森をクリア" }, banners.Select(b => b.Find("Lbl_title").GetComponent<UILabel>().text));
			Assert.False(banners[0].Find("Btn_rewardGet").gameObject.activeSelf);
			Assert.True(top.Find("Grp_tab/Btn_daily/Badge").gameObject.activeSelf);

			Tap(top, "Grp_tab/Btn_daily");
			banners = ShownBanners(top);
			Assert.Equal(new[] { "クエストに挑戦" }, banners.Select(b => b.Find("Lbl_title").GetComponent<UILabel>().text));
			Assert.Equal("50", banners[0].Find("Grp_reward/Lbl_count").GetComponent<UILabel>().text);

			uint before = G.StackedItemInventory.GetCount(1);
			Tap(banners[0], "Btn_rewardGet");
			Transform reward = Object.FindObjectOfType<MissionRewardComponent>().transform;
			Assert.True(Wait(() => reward.Find("Collision").gameObject.activeSelf), string.Join("\n", errors));
			Assert.Equal(before + 50, G.StackedItemInventory.GetCount(1));
			Assert.Equal("クエストに挑戦", reward.Find("Lbl_title").GetComponent<UILabel>().text);

			Tap(reward, "Btn_close");
			Assert.False(reward.Find("Collision").gameObject.activeSelf);
			Assert.Empty(ShownBanners(top));
			Assert.False(top.Find("Grp_tab/Btn_daily/Badge").gameObject.activeSelf);
			Assert.True(G.UserInfo.ActiveMissions.Single(m => m.Id == 2).RewardReceived);
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
	}
}
