/*
 * Shows one quest area as a banner: a boss image, the area name, two area images, a next marker,
 * and clear/lock icons for each of the three difficulties. Setup fills every element from a
 * QuestListController.AreaInfo and keeps that info. A tap on the banner's own UIButton then hands
 * the same info back through OnClick. Clear hides the banner and drops its images so it can be
 * reused, and the next Setup activates it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestAreaBannerComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Holds the clear and lock icons of one difficulty and toggles them together from a progress
	/// state.
	/// </summary>
	public class DifficultyItems
	{
		private GameObject clearIcon;

		private GameObject lockIcon;

		public DifficultyItems(GameObject clearIcon, GameObject lockIcon)
		{
			this.clearIcon = clearIcon;
			this.lockIcon = lockIcon;
		}

		public void SetState(QuestListController.ePROGRESS_STATE state)
		{
			// CLEARED shows only the clear icon and LOCKED shows only the lock icon; any other
			// state hides both.
			this.clearIcon.SetActive(state == QuestListController.ePROGRESS_STATE.CLEARED);
			this.lockIcon.SetActive(state == QuestListController.ePROGRESS_STATE.LOCKED);
		}
	}

	private UITexture bossTex;

	private UILabel areaNameLabel;

	private GameObject nextIcon;

	private QuestListController.AreaInfo area;

	private Dictionary<LANRIVEX.Tables.eSTAGE_DIFFICULTY, QuestAreaBannerComponent.DifficultyItems> difficultyItems = new Dictionary<LANRIVEX.Tables.eSTAGE_DIFFICULTY, QuestAreaBannerComponent.DifficultyItems>();

	private List<UI2DSprite> areaImageSprites = new List<UI2DSprite>();

	/// <summary>
	/// Only the getter is private, so outside code can set the handler but only onClick reads it.
	/// If the handler is null, taps do nothing.
	/// </summary>
	public Action<QuestListController.AreaInfo> OnClick
	{
		private get;
		set;
	}

	private void onClick()
	{
		if (this.OnClick != null)
		{
			this.OnClick(this.area);
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		string name;
		if ((name = obj.name) != null)
		{
			switch (name)
			{
			case "texture0":
				this.bossTex = obj.obj.GetComponent<UITexture>();
				break;
			case "text0":
				this.areaNameLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "node0":
				this.nextIcon = obj.obj;
				break;
			case "list0":
				// list0 and list1 are hidden at setup, and nothing in this class shows them again.
				obj.obj.SetActive(false);
				break;
			case "list1":
				obj.obj.SetActive(false);
				break;
			}
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		Art_GameObjectList cur = this.CurrentGameObjectList;
		this.areaImageSprites.Add(cur.FindByName("sprite0").GetComponent<UI2DSprite>());
		this.areaImageSprites.Add(cur.FindByName("sprite1").GetComponent<UI2DSprite>());
		// Icons come in pairs: even index for the clear icon, odd for the lock icon (icon0/icon1
		// EASY, icon2/icon3 NORMAL, icon4/icon5 HARD).
		this.difficultyItems.Add(LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY, new QuestAreaBannerComponent.DifficultyItems(cur.FindByName("icon0"), cur.FindByName("icon1")));
		this.difficultyItems.Add(LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL, new QuestAreaBannerComponent.DifficultyItems(cur.FindByName("icon2"), cur.FindByName("icon3")));
		this.difficultyItems.Add(LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD, new QuestAreaBannerComponent.DifficultyItems(cur.FindByName("icon4"), cur.FindByName("icon5")));
		// The button is looked up on this banner's own GameObject; without one, the banner never
		// raises OnClick.
		UIButton component = base.GetComponent<UIButton>();
		if (component != null)
		{
			EventDelegate.Add(component.onClick, new EventDelegate.Callback(this.onClick));
		}
	}

	public void Setup(QuestListController.AreaInfo info)
	{
		base.gameObject.SetActive(true);
		this.area = info;
		if (!this.area.IsTraining)
		{
			// Training areas use a fixed training boss image instead of one chosen by bossModelId.
			this.bossTex.mainTexture = G.dataloadManager.LoadAsBossImage(this.area.bossModelId);
		}
		else
		{
			this.bossTex.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
		}
		// A silhouette boss is tinted black so only its outline shows; otherwise white leaves the
		// texture colors unchanged.
		this.bossTex.color = ((!this.area.IsBossToSilhouette) ? Color.white : Color.black);
		this.areaNameLabel.text = info.Master.name;
		if (this.nextIcon != null)
		{
			this.nextIcon.SetActive(info.IsNext);
		}
		Sprite[] array = G.dataloadManager.LoadAsAreaImages(this.area.Master.area_model_id);
		// Array.Find returns null when no sprite is named img1 or img2, which leaves that image
		// empty instead of throwing.
		this.areaImageSprites[0].sprite2D = Array.Find<Sprite>(array, (Sprite sprite) => sprite.name.Equals("img1"));
		this.areaImageSprites[1].sprite2D = Array.Find<Sprite>(array, (Sprite sprite) => sprite.name.Equals("img2"));
		// Both dictionaries are indexed directly, so AreaInfo.State must hold an entry for EASY,
		// NORMAL and HARD or this throws KeyNotFoundException.
		this.difficultyItems[LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY].SetState(this.area.State[LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY]);
		this.difficultyItems[LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL].SetState(this.area.State[LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL]);
		this.difficultyItems[LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD].SetState(this.area.State[LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD]);
	}

	/// <summary>
	/// Hides the banner and releases its texture and sprites. The stored area and the difficulty
	/// icons are left as they are and are overwritten by the next Setup.
	/// </summary>
	public void Clear()
	{
		base.gameObject.SetActive(false);
		this.bossTex.mainTexture = null;
		this.areaNameLabel.text = string.Empty;
		if (this.nextIcon != null)
		{
			this.nextIcon.SetActive(false);
		}
		this.areaImageSprites[0].sprite2D = null;
		this.areaImageSprites[1].sprite2D = null;
	}
}
