// Job 9 on its screen: HeaderFooterTask's message opens ItemEnhanceTask's base-item list; a tap on an
// icon picks the base, a tap on a material slot opens the material list, taps on material icons and
// the done button pick them, the enhance button sends item/enhance, and after the movie the result
// shows the level and exp the server answered.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class ItemScreenTests : System.IDisposable
{
	const uint LongSword = 4096, ShortSword = 8192, BroadSword = 12288;

	// The item icons' textures are art the stand-ins don't ship (their loads log an error); an exception is a fault.
	readonly List<string> m_exceptions = new List<string>();

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) m_exceptions.Add(text + stack);
	}

	void Check(bool condition)
	{
		Assert.True(condition, string.Join("\n", m_exceptions.Take(2)));
	}

	[Fact]
	public void ABaseAndAMaterialPickedOnTheScreenAreEnhanced()
	{
		// A mission's enhance link: the screen opens on the base-item list.
		OpenFromHeaderFooter(HeaderFooterTask.MessageID_GoToCharacterEnhanceFromMission);
		ItemEnhanceTask task = null;
		Check(Wait(() => (task = G.taskScheduler.GetTask(TaskType.ItemEnhance) as ItemEnhanceTask) != null
			&& Object.FindObjectsOfType<EnhanceBaseSelectItemIconComponent>().Any(icon => icon.currentItemInfo.MasterItemId == LongSword)));

		Tap(Object.FindObjectsOfType<EnhanceBaseSelectItemIconComponent>().First(icon => icon.currentItemInfo.MasterItemId == LongSword));
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceDetail));
		Transform detail = Object.FindObjectOfType<EnhanceDetailAndConfirmPanelComponent>().transform;
		Assert.Equal("1", Label(detail, "Grp_level/Lbl_level"));

		// An empty material slot opens the material list; two swords are ticked and the choice done.
		Tap(detail.Find("Grp_materials/Btn_0").GetComponentInChildren<ItemIconComponent>());
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.SelectMaterial));
		Transform materials = Object.FindObjectOfType<SelectEnhancementMaterialPanelComponent>().transform;
		foreach (uint material in new[] { ShortSword, BroadSword })
		{
			Tap(materials.GetComponentsInChildren<EnhanceMaterialItemIconComponent>().First(icon => icon.currentItemInfo.MasterItemId == material));
		}
		materials.Find("Btn_done").gameObject.SendMessage("OnClick");
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceDetail));
		// Two materials cost 200 gold.
		Assert.Equal("200", Label(detail, "Btn_enhance/Lbl_price"));

		// The level the exp of the materials reaches, as the client counts it (the server counts alike).
		ItemInfo sword = G.ItemInventory.Inventory.First(item => item.MasterItemId == LongSword);
		byte level = sword.CalcLevelAddExp((uint)G.ItemInventory.Inventory.Where(item => item.MasterItemId == ShortSword || item.MasterItemId == BroadSword).Sum(item => sword.GetExperience(item)));
		int enhanced = TestServer.Instance.Answered("item/enhance");
		detail.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/enhance") == enhanced + 1 && task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceAnimation));
		// The movie advances on taps of its screen button, then the result shows the level reached.
		Transform movie = Object.FindObjectOfType<EnhanceAnimationPanelComponent>().transform;
		for (int i = 0; i < 3; i++)
		{
			Engine.RunFrames(12);
			movie.Find("button0").gameObject.SendMessage("OnClick");
		}
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceResult));
		Transform result = Object.FindObjectOfType<EnhanceResultPanelComponent>().transform;
		ItemInfo enhancedSword = G.ItemInventory.Inventory.First(item => item.MasterItemId == LongSword);
		Assert.Equal(level, enhancedSword.Level);
		Check(Wait(() => Label(result, "Grp_level/Lbl_level") == level.ToString()));
		// The gauge rolls on to the exp past the level.
		Check(Wait(() => Label(result, "Grp_status/Lbl_exp") == (enhancedSword.GetNeedNextLevelExp() - enhancedSword.Exp).ToString()));
		Assert.DoesNotContain(G.ItemInventory.Inventory, item => item.MasterItemId == ShortSword);
		Assert.Equal((uint)TestServer.Instance.StartGold - 200, G.UserInfo.gold);
		Check(m_exceptions.Count == 0);
	}

	[Fact]
	public void AJewelPickedOnTheScreenIsEnhanced()
	{
		// The header/footer's jewel button: the base-item list first; a tap on the sword opens its jewels.
		OpenFromHeaderFooter(HeaderFooterTask.MessageID_GoToJewelTop);
		Check(Wait(() => Object.FindObjectsOfType<ItemIconComponent>().Any(icon => icon.currentItemInfo != null && icon.currentItemInfo.MasterItemId == LongSword)));
		Tap(Object.FindObjectsOfType<ItemIconComponent>().First(icon => icon.currentItemInfo != null && icon.currentItemInfo.MasterItemId == LongSword));
		Engine.RunFrames(5);

		// The diamond in the jewel list, then the selected jewel's enhance button and the confirmation's.
		Transform top = Object.FindObjectOfType<JewelEquipmentTopPanelComponent>().transform;
		JewelIconComponent diamond = top.Find("Grp_list/Scroll_gem/Grid_gem").GetComponentsInChildren<JewelIconComponent>().First(icon => icon.currentInfo.MasterJewelId == 2);
		diamond.gameObject.SendMessage("OnClick");
		Engine.RunFrames(2);
		Assert.Equal("1", JewelLevel(top, "Grp_item/Grp_selected/Grp_icon"));
		top.Find("Grp_item/Grp_selected/Btn_enhance").gameObject.SendMessage("OnClick");
		Transform confirm = Object.FindObjectOfType<ConfirmJewelEnhancementPanelComponent>().transform;
		Assert.Equal("100", Label(confirm, "Lbl_cost"));
		int enhanced = TestServer.Instance.Answered("jewel/enhance");
		confirm.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		// The answer: the confirmation and the selected jewel show level 2, the gold paid.
		Check(Wait(() => TestServer.Instance.Answered("jewel/enhance") == enhanced + 1 && JewelLevel(confirm, "Grp_jewel/Grp_icon") == "2"));
		Assert.Equal("2", JewelLevel(top, "Grp_item/Grp_selected/Grp_icon"));
		Assert.Equal((uint)TestServer.Instance.StartGold - 100, G.UserInfo.gold);
		Check(m_exceptions.Count == 0);
	}

	/// <summary>
	/// A signed-in player with the gold, items, jewels and characters' equipment the lobby and the
	/// character menu read; the header/footer's message opens the screen.
	/// </summary>
	void OpenFromHeaderFooter(ushort message)
	{
		SignInWithCommonData();
		Application.logMessageReceived += OnLog;
		TestServer.Instance.RenewStartingKit(C.loginCode);
		bool listed = false, jewels = false;
		G.JewelInventory.UpdateInventory((list, response) => jewels = true);
		G.ItemInventory.UpdateInventory((items, response) => new RequestAreaInfo(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED,
			() => new ApiGetCharacterInfoForEquipmentList().Request(characters => listed = true), null));
		Check(Wait(() => listed && jewels));
		TaskBase title = G.taskScheduler.GetTask(TaskType.TitleTask);
		G.taskScheduler.AddTask(new LoadTask(), 50);
		G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(title));
		Engine.RunFrames(2);
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, message, null);
	}

	/// <summary>A short tap as NGUI delivers it: pressed, then released a little later.</summary>
	static void Tap(Component icon)
	{
		icon.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Thread.Sleep(30);
		icon.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The level the jewel icon under the path shows.</summary>
	static string JewelLevel(Transform panel, string path)
	{
		return Label(panel.Find(path).GetComponentInChildren<JewelIconComponent>().transform, "Lbl_level");
	}

	static string Label(Transform panel, string path)
	{
		return panel.Find(path).GetComponent<UILabel>().text;
	}
}
