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
		SignInWithCommonData();
		Application.logMessageReceived += OnLog;
		TestServer.Instance.RenewStartingKit(C.loginCode);
		// The player's gold, the items and what each character wears, as the lobby and the character
		// menu read them before the menu's enhance button.
		bool listed = false;
		G.ItemInventory.UpdateInventory((items, response) => new RequestAreaInfo(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED,
			() => new ApiGetCharacterInfoForEquipmentList().Request(characters => listed = true), null));
		Check(Wait(() => listed));
		TaskBase title = G.taskScheduler.GetTask(TaskType.TitleTask);
		G.taskScheduler.AddTask(new LoadTask(), 50);
		G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(title));
		Engine.RunFrames(2);
		// A mission's enhance link: the screen opens on the base-item list.
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCharacterEnhanceFromMission, null);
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
		Assert.Equal(2, (int)enhancedSword.Level);
		Check(Wait(() => Label(result, "Grp_level/Lbl_level") == "2"));
		Assert.Equal((enhancedSword.GetNeedNextLevelExp() - enhancedSword.Exp).ToString(), Label(result, "Grp_status/Lbl_exp"));
		Assert.DoesNotContain(G.ItemInventory.Inventory, item => item.MasterItemId == ShortSword);
		Assert.Equal((uint)TestServer.Instance.StartGold - 200, G.UserInfo.gold);
		Check(m_exceptions.Count == 0);
	}

	/// <summary>A short tap as NGUI delivers it: pressed, then released a little later.</summary>
	static void Tap(Component icon)
	{
		icon.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Thread.Sleep(30);
		icon.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	static string Label(Transform panel, string path)
	{
		return panel.Find(path).GetComponent<UILabel>().text;
	}
}
