// Characters and equipment from the home, as a player reaches it: the footer's character button opens the character
// menu (the header's back returns home) with a running campaign's balloon, and its equip button, whose screen
// puts an item on and takes it off and registers and applies an equipment set (its back returns to
// the menu), against the
// game-server stand-in's starting kit (Items.cs). The item and jewel screens the menu opens run in
// ItemScreenTests and ItemEvolveSellScreenTests; the menu's leader button in PlayerStateTests.
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class ItemJobsTests : CharacterMenuScreenTests
{
	const uint ShortSword = 8192, KnightSword = 16384, TraineeSword = 20480;
	/// <summary>The stacked item that opens a second weapon slot.</summary>
	const int WeaponSlotExpansion = 16138272;

	public override void Dispose()
	{
		TestServer.Instance.StartStackedItems.Clear();
		TestServer.Instance.Campaigns.Clear();
		base.Dispose();
	}

	[Fact]
	public void TheFootersCharacterButtonOpensTheMenuWithTheRunningCampaignsBalloonAndTheHeadersBackReturnsHome()
	{
		// The server's campaign.item_enhancement_exp_up, doubling the exp: the enhance button's balloon tells it.
		TestServer.Instance.Campaigns.Add(new GameServer.Campaign { Id = 1, Type = 7, EffectRate = 200 });
		SignInToHome("Menu");
		Transform menu = OpenCharacterMenu();
		Assert.Equal("強化経験値2.0倍キャンペーン中！", Label(menu, "Grp_campaign/Grp_enhance/Lbl_text"));
		Assert.True(menu.Find("Grp_campaign/Grp_enhance/Spr_balloon").gameObject.activeInHierarchy);
		Assert.False(menu.Find("Grp_campaign/Grp_gem/Spr_balloon").gameObject.activeSelf);
		// The menu locks its own footer button; the lobby's is free again.
		Assert.True(Part("Grp_footer", "Btn_lobby").GetComponent<UIButton>().isEnabled);
		Assert.False(Part("Grp_footer", "Btn_character").GetComponent<UIButton>().isEnabled);

		Part("Grp_header", "Btn_back").SendMessage("OnClick");
		Check(Wait(() => !G.taskScheduler.IsTask(TaskType.CharacterMenuTask) && Object.FindObjectOfType<LobbyScreenComponent>() != null
			&& Object.FindObjectOfType<LobbyScreenComponent>().IsOpened));
		Assert.False(Part("Grp_footer", "Btn_lobby").GetComponent<UIButton>().isEnabled);
		Check(m_exceptions.Count == 0);
	}

	[Fact]
	public void AnItemIsPutOnAndTakenOffAndASetRegisteredAndAppliedOnTheEquipmentScreen()
	{
		// A player holding the expansion that opens the knight's second weapon slot.
		TestServer.Instance.StartStackedItems.Add(new[] { WeaponSlotExpansion, 1 });
		SignInToHome("Equipper");
		OpenCharacterMenu().Find("Btn_equip").SendMessage("OnClick");
		Check(Wait(() => G.taskScheduler.IsTask(TaskType.CharacterEquipTask) && !LoadTaskManager.IsLoading()
			&& Object.FindObjectOfType<CharacterEquipTopComponent>() != null));
		Engine.RunFrames(10);
		Transform top = Object.FindObjectOfType<CharacterEquipTopComponent>().transform;
		EquipItemIconComponent weapon1 = SlotIcon(top, "Pos_weapon0"), weapon2 = SlotIcon(top, "Pos_weapon1");
		Assert.Equal(TraineeSword, weapon1.currentItemInfo.MasterItemId);
		Assert.Null(weapon2.currentItemInfo);
		// The knight's side icons: the class before it (wrapping round to the last) on the left, the next on the right.
		Assert.Equal("txt_job_3", top.Find("Grp_sideClass/Spr_left").GetComponent<UISprite>().spriteName);
		Assert.Equal("txt_job_2", top.Find("Grp_sideClass/Spr_right").GetComponent<UISprite>().spriteName);
		// The empty slot shows the shared empty icon (ic_none, taken from the loaded item_icons bundle).
		Assert.NotNull(weapon2.GetComponent<UITexture>().mainTexture);

		// The empty slot's list offers the knight's swords; the short sword's banner, then the detail's OK.
		int equips = TestServer.Instance.Answered("character/equip");
		PutOn(weapon2, ShortSword);
		Check(Wait(() => TestServer.Instance.Answered("character/equip") == equips + 1 && weapon2.currentItemInfo != null));
		Assert.Equal(ShortSword, weapon2.currentItemInfo.MasterItemId);

		// The worn sword's list has the remove button (the first weapon slot's has none: it is never empty).
		Tap(weapon2);
		Engine.RunFrames(10);
		Transform list = Object.FindObjectOfType<CharacterEquipSelectEquipChangeComponent>().transform;
		list.Find("Btn_remove").SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("character/equip") == equips + 2 && weapon2.currentItemInfo == null));

		// The set tab's first (blank) banner registers what the knight wears.
		top.Find("Grp_tabs/Tab_set").SendMessage("OnClick");
		Engine.RunFrames(5);
		Transform banner = top.Find("Grp_set/Scroll_set/Grid_set").GetComponentsInChildren<CharacterSetEquipBannerComponent>()[0].transform;
		Assert.Equal("-", banner.Find("Lbl_power").GetComponent<UILabel>().text);
		banner.Find("Btn_edit").SendMessage("OnClick");
		Engine.RunFrames(5);
		CharacterSetEquipConfirmComponent confirm = Object.FindObjectOfType<CharacterSetEquipConfirmComponent>();
		int registers = TestServer.Instance.Answered("equipment_set/register");
		confirm.transform.Find("Btn_yes").SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("equipment_set/register") == registers + 1 && !confirm.IsOpen));
		Assert.NotEqual("-", banner.Find("Lbl_power").GetComponent<UILabel>().text);

		// The knight changes swords; the set's edit panel then puts the registered one back.
		top.Find("Grp_tabs/Tab_main").SendMessage("OnClick");
		PutOn(weapon1, KnightSword);
		Check(Wait(() => TestServer.Instance.Answered("character/equip") == equips + 3 && weapon1.currentItemInfo.MasterItemId == KnightSword));
		top.Find("Grp_tabs/Tab_set").SendMessage("OnClick");
		banner.Find("Btn_edit").SendMessage("OnClick");
		Engine.RunFrames(5);
		Object.FindObjectOfType<CharacterSetEquipEditComponent>().transform.Find("Btn_setToCharacter").SendMessage("OnClick");
		Engine.RunFrames(5);
		int applies = TestServer.Instance.Answered("equipment_set/equip");
		confirm.transform.Find("Btn_yes").SendMessage("OnClick");
		Check(Wait(() => TestServer.Instance.Answered("equipment_set/equip") == applies + 1 && !confirm.IsOpen));
		Check(Wait(() => G.charactersEquipmentInfo.First(c => c.ClassCode == (byte)eCLASS.KNIGHT)
			.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1).MasterItemId == TraineeSword));

		// The header's back returns to the character menu.
		Part("Grp_header", "Btn_back").SendMessage("OnClick");
		Check(Wait(() => G.taskScheduler.IsTask(TaskType.CharacterMenuTask) && !G.taskScheduler.IsTask(TaskType.CharacterEquipTask)));
		Check(m_exceptions.Count == 0);
	}

	/// <summary>The slot's icon on the equipment screen's main tab.</summary>
	static EquipItemIconComponent SlotIcon(Transform top, string slot)
	{
		return top.Find("Grp_main/" + slot).GetComponentInChildren<EquipItemIconComponent>();
	}

	/// <summary>The slot's list, the banner of the item of that master id, then the detail's OK.</summary>
	static void PutOn(EquipItemIconComponent slot, uint master)
	{
		Tap(slot);
		Engine.RunFrames(10);
		Transform list = Object.FindObjectOfType<CharacterEquipSelectEquipChangeComponent>().transform;
		list.Find("Scroll_items/Grid_items").GetComponentsInChildren<ItemOutlineBannerComponent>()
			.First(banner => banner.currentItemInfo.MasterItemId == master).transform.Find("Btn_banner").SendMessage("OnClick");
		Engine.RunFrames(10);
		Object.FindObjectOfType<CharacterEquipChangeDetailComponent>().transform.Find("Btn_ok").SendMessage("OnClick");
	}
}
