// Item enhance on its screen, from the home: the footer's character button, then the menu's enhance button
// opens ItemEnhanceTask's base-item list; a tap on an icon picks the base, a tap on a material slot
// opens the material list, taps on material icons and the done button pick them, the enhance button
// sends item/enhance, and after the movie the result shows the level and exp the server answered;
// a price above the gold held leaves the button off, and a refused enhance changes nothing. Jewels likewise from the menu's jewel button.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// What the character and item screens' tests share: the player signed in to the home, the footer's
/// character button and the menu's, taps, and an exception logged on the way counted as a fault.
/// </summary>
public abstract class CharacterMenuScreenTests : System.IDisposable
{
	// The item icons' textures are art the stand-ins don't ship (they load blank); an exception is a fault.
	protected readonly ExceptionLog m_exceptions = new ExceptionLog();

	public virtual void Dispose()
	{
		m_exceptions.Dispose();
		Engine.Reset();
	}

	protected void Check(bool condition)
	{
		Assert.True(condition, string.Join("\n", m_exceptions.Take(2)));
	}

	/// <summary>The footer's character button, as from the home; returns the menu once it is up.</summary>
	protected static Transform OpenCharacterMenu()
	{
		Part("Grp_footer", "Btn_character").SendMessage("OnClick");
		Assert.True(Wait(() => G.taskScheduler.IsTask(TaskType.CharacterMenuTask) && !LoadTaskManager.IsLoading()
			&& Object.FindObjectOfType<CharacterMenuTaskComponent>() != null));
		Engine.RunFrames(10);
		return Object.FindObjectOfType<CharacterMenuTaskComponent>().transform;
	}

	/// <summary>A player signed in to the home with the starting kit; the character menu's button opens the screen.</summary>
	protected static void OpenFromCharacterMenu(string button)
	{
		SignInToHome("Player");
		OpenCharacterMenu().Find(button).SendMessage("OnClick");
	}

	/// <summary>The part at the path under the header/footer's group (found by its name).</summary>
	protected static Transform Part(string group, string path)
	{
		return GameObject.Find(group).transform.Find(path);
	}

	/// <summary>A short tap as NGUI delivers it: pressed, then released a little later.</summary>
	protected static void Tap(Component icon)
	{
		icon.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Thread.Sleep(30);
		icon.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	protected static string Label(Transform panel, string path)
	{
		return panel.Find(path).GetComponent<UILabel>().text;
	}
}

public class ItemScreenTests : CharacterMenuScreenTests
{
	const uint LongSword = 4096, ShortSword = 8192, BroadSword = 12288, TrainingStone = 12058624;

	readonly int m_startGold = TestServer.Instance.StartGold;

	public override void Dispose()
	{
		TestServer.Instance.StartGold = m_startGold;
		base.Dispose();
	}

	[Fact]
	public void ARarityOneBaseAndTwoMaterialsPickedOnTheScreenAreEnhanced()
	{
		ItemEnhanceTask task = OpenEnhanceDetailWithTwoMaterials();
		Transform detail = Object.FindObjectOfType<EnhanceDetailAndConfirmPanelComponent>().transform;
		// A level-1 base of rarity 1 costs 10 gold a material (itemexpdata); the gold held is enough.
		Assert.Equal("20", Label(detail, "Btn_enhance/Lbl_price"));
		Assert.True(detail.Find("Btn_enhance").GetComponent<UIButton>().isEnabled);
		// The first material's slot shows its icon, taken from the loaded item_icons bundle.
		Assert.NotNull(detail.Find("Grp_materials/Btn_0").GetComponentInChildren<ItemIconComponent>().GetComponent<UITexture>().mainTexture);

		uint price = uint.Parse(Label(detail, "Btn_enhance/Lbl_price"));
		// The level the exp of the materials reaches, as the client counts it (the server counts alike).
		ItemInfo sword = G.ItemInventory.Inventory.First(item => item.MasterItemId == ShortSword);
		byte level = sword.CalcLevelAddExp((uint)G.ItemInventory.Inventory.Where(item => item.MasterItemId == BroadSword || item.MasterItemId == TrainingStone).Sum(item => sword.GetExperience(item)));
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
		ItemInfo enhancedSword = G.ItemInventory.Inventory.First(item => item.MasterItemId == ShortSword);
		Assert.Equal(level, enhancedSword.Level);
		Check(Wait(() => Label(result, "Grp_level/Lbl_level") == level.ToString()));
		// The gauge rolls on to the exp past the level.
		Check(Wait(() => Label(result, "Grp_status/Lbl_exp") == (enhancedSword.GetNeedNextLevelExp() - enhancedSword.Exp).ToString()));
		Assert.DoesNotContain(G.ItemInventory.Inventory, item => item.MasterItemId == BroadSword || item.MasterItemId == TrainingStone);
		// The server takes the price the detail showed.
		Assert.Equal((uint)TestServer.Instance.StartGold - price, G.UserInfo.gold);
		Check(m_exceptions.Count == 0);
	}

	[Fact]
	public void AnEnhanceThePlayerCannotPayForIsNotSent()
	{
		// A player holding 15 gold: two materials cost 20.
		TestServer.Instance.StartGold = 15;
		OpenEnhanceDetailWithTwoMaterials();
		Transform detail = Object.FindObjectOfType<EnhanceDetailAndConfirmPanelComponent>().transform;
		Assert.Equal("20", Label(detail, "Btn_enhance/Lbl_price"));
		Assert.Equal(Color.red, detail.Find("Btn_enhance/Lbl_price").GetComponent<UILabel>().color);
		Assert.False(detail.Find("Btn_enhance").GetComponent<UIButton>().isEnabled);
		int enhanced = TestServer.Instance.Answered("item/enhance");
		detail.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		Engine.RunFrames(30);
		Assert.Equal(enhanced, TestServer.Instance.Answered("item/enhance"));
		Check(m_exceptions.Count == 0);
	}

	[Fact]
	public void AnEnhanceTheServerRefusesChangesNothingAndTheNextTapStillGoes()
	{
		ItemEnhanceTask task = OpenEnhanceDetailWithTwoMaterials();
		Transform detail = Object.FindObjectOfType<EnhanceDetailAndConfirmPanelComponent>().transform;
		uint gold = G.UserInfo.gold;
		TestServer.Instance.FailNext("item/enhance", 205, "lack of gold");
		int enhanced = TestServer.Instance.Answered("item/enhance");
		detail.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/enhance") == enhanced + 1));
		Engine.RunFrames(30);

		// The refusal leaves the detail, the gold and the materials as they were.
		Assert.Equal((int)ItemEnhanceTask.UIStateType.EnhanceDetail, task.CurrentUIState.Value);
		Assert.Equal(gold, G.UserInfo.gold);
		Assert.Equal(2, G.ItemInventory.Inventory.Count(item => item.MasterItemId == BroadSword || item.MasterItemId == TrainingStone));
		// The button takes one tap a second; the next tap is sent and enhances.
		Thread.Sleep(1100);
		detail.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/enhance") == enhanced + 2
			&& task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceAnimation));
		Check(m_exceptions.Count == 0);
	}

	/// <summary>
	/// The menu's enhance button opens the base-item list; the short sword (rarity 1, N) is the base,
	/// and its first material slot's list picks a sword and a training stone.
	/// </summary>
	ItemEnhanceTask OpenEnhanceDetailWithTwoMaterials()
	{
		OpenFromCharacterMenu("Grp_menu/Btn_enhance");
		ItemEnhanceTask task = null;
		Check(Wait(() => (task = G.taskScheduler.GetTask(TaskType.ItemEnhance) as ItemEnhanceTask) != null
			&& Object.FindObjectsOfType<EnhanceBaseSelectItemIconComponent>().Any(icon => icon.currentItemInfo.MasterItemId == ShortSword)));
		Tap(Object.FindObjectsOfType<EnhanceBaseSelectItemIconComponent>().First(icon => icon.currentItemInfo.MasterItemId == ShortSword));
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceDetail));
		Transform detail = Object.FindObjectOfType<EnhanceDetailAndConfirmPanelComponent>().transform;
		Assert.Equal("1", Label(detail, "Grp_level/Lbl_level"));

		// No material yet: no price, and the enhance button is off.
		Assert.Equal("0", Label(detail, "Btn_enhance/Lbl_price"));
		Assert.False(detail.Find("Btn_enhance").GetComponent<UIButton>().isEnabled);

		Tap(detail.Find("Grp_materials/Btn_0").GetComponentInChildren<ItemIconComponent>());
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.SelectMaterial));
		Transform materials = Object.FindObjectOfType<SelectEnhancementMaterialPanelComponent>().transform;
		foreach (uint material in new[] { BroadSword, TrainingStone })
		{
			Tap(materials.GetComponentsInChildren<EnhanceMaterialItemIconComponent>().First(icon => icon.currentItemInfo.MasterItemId == material));
		}
		materials.Find("Btn_done").gameObject.SendMessage("OnClick");
		Check(Wait(() => task.CurrentUIState.Value == (int)ItemEnhanceTask.UIStateType.EnhanceDetail));
		return task;
	}

	[Fact]
	public void AJewelPickedOnTheScreenIsEnhancedSetInTheSwordAndTakenOut()
	{
		// The menu's jewel button: the base-item list first; a tap on the sword opens its jewels.
		OpenFromCharacterMenu("Btn_gem");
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
		// A second tap before the answer sends nothing.
		confirm.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		confirm.Find("Btn_enhance").gameObject.SendMessage("OnClick");
		// The answer: the confirmation and the selected jewel show level 2, the gold paid.
		Check(Wait(() => TestServer.Instance.Answered("jewel/enhance") == enhanced + 1 && JewelLevel(confirm, "Grp_jewel/Grp_icon") == "2"));
		Assert.Equal("2", JewelLevel(top, "Grp_item/Grp_selected/Grp_icon"));
		Assert.Equal((uint)TestServer.Instance.StartGold - 100, G.UserInfo.gold);
		Engine.RunFrames(30);
		Assert.Equal(enhanced + 1, TestServer.Instance.Answered("jewel/enhance"));
		confirm.Find("Btn_close").gameObject.SendMessage("OnClick");
		Engine.RunFrames(5);

		// The selected jewel's set button and the change panel's OK put it in the sword.
		int equipped = TestServer.Instance.Answered("item/equip_jewel");
		top.Find("Grp_item/Grp_selected/Btn_set").gameObject.SendMessage("OnClick");
		Engine.RunFrames(5);
		Object.FindObjectOfType<Pnl_GemChangeComponent>().transform.Find("Btn_ok").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/equip_jewel") == equipped + 1 && G.JewelInventory.Inventory.First(jewel => jewel.MasterJewelId == 2).IsEquip));

		// Its socket's tap selects the worn jewel, whose remove button asks first, with the price; the OK takes it out.
		top.Find("Grp_item/Grp_sockets").GetComponentsInChildren<JewelIconComponent>()[1].gameObject.SendMessage("OnClick");
		Engine.RunFrames(2);
		int released = TestServer.Instance.Answered("item/release_jewel");
		top.Find("Grp_item/Grp_equipped/Btn_remove").gameObject.SendMessage("OnClick");
		Check(Wait(() => GameObject.Find("Grp_modal") != null && GameObject.Find("Grp_modal").activeInHierarchy));
		Assert.EndsWith(G.stringsParamHolder.Param<string>(394322, 1), Label(GameObject.Find("Grp_modal").transform, "Lbl_text"));
		GameObject.Find("Grp_modal").transform.Find("Grp_buttons2/Btn_1").gameObject.SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("item/release_jewel") == released + 1 && !G.JewelInventory.Inventory.First(jewel => jewel.MasterJewelId == 2).IsEquip));
		Check(m_exceptions.Count == 0);
	}

	/// <summary>The level the jewel icon under the path shows.</summary>
	static string JewelLevel(Transform panel, string path)
	{
		return Label(panel.Find(path).GetComponentInChildren<JewelIconComponent>().transform, "Lbl_level");
	}
}
