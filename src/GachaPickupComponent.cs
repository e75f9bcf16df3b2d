/*
 * Shows a pickup card for one gacha item next to its 3D player model. Top-level setup wires the
 * tap area and caches the model root and four tweens, open and close for both the UI and the
 * model. InitializeAfterSetupGameObjectList then walks the nested list1 children to cache the
 * card's labels and sprites and to spawn an item icon. SetupPickup switches the content at once,
 * UpdatePickup switches it when the UI close tween ends, and Close plays both close tweens.
 * activeGachaModel records which model sits under the model root, so the model tweens run only
 * when the model changes.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaPickupComponent : GameObjectListComponentBase
{
	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE
	}

	private Dictionary<GachaPickupComponent.eANIMATION, Art_UIPlayTweens> pickupUIAnim = new Dictionary<GachaPickupComponent.eANIMATION, Art_UIPlayTweens>();

	private Dictionary<GachaPickupComponent.eANIMATION, Art_UIPlayTweens> pickupModelAnim = new Dictionary<GachaPickupComponent.eANIMATION, Art_UIPlayTweens>();

	private UILabel skillLevelLabel;

	private UILabel itemNameLabel;

	private ItemIconComponent itemIcon;

	private UILabel attackParamLabel;

	private UILabel defendParamLabel;

	private UISprite elementSprite;

	private UISprite skillSprite;

	private UISprite raritySprite;

	private UILabel skillNameLabel;

	private GameObject pickupModelRoot;

	private GachaPlayerModelHolder.ModelAndItem activeGachaModel;

	private GameObject pickupRoot;

	/// <summary>
	/// Can only be set from outside; pushPickup invokes it when it is set.
	/// </summary>
	public System.Action OnNextPickup
	{
		private get;
		set;
	}

	private void pushPickup()
	{
		if (this.OnNextPickup != null)
		{
			this.OnNextPickup();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "collision0":
		{
			// The trigger is added here rather than fetched, so collision0 needs no UIEventTrigger
			// of its own.
			UIEventTrigger eventTrigger = obj.obj.AddComponent<UIEventTrigger>();
			EventDelegate.Add(eventTrigger.onClick, new EventDelegate.Callback(this.pushPickup));
			break;
		}
		case "node1":
			this.pickupModelRoot = obj.obj;
			break;
		case "tween2":
			this.pickupUIAnim.Add(GachaPickupComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			this.pickupUIAnim.Add(GachaPickupComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween4":
			this.pickupModelAnim.Add(GachaPickupComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween5":
			this.pickupModelAnim.Add(GachaPickupComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	/// <summary>
	/// Handles the children of the nested list1, not the top-level list;
	/// InitializeAfterSetupGameObjectList feeds them in.
	/// </summary>
	protected void SetupPickupUI(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "text0":
			this.skillLevelLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			this.itemNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "node0":
		{
			GameObject iconRoot = obj.obj;
			// Spawns a new icon from the shared prefab under node0; a tap on it goes to
			// pushPickup, and the tapped item is ignored.
			GameObject iconObject = UnityEngine.Object.Instantiate<GameObject>(ItemIconComponent.ItemIconPrefab);
			this.itemIcon = iconObject.AddComponent<ItemIconComponent>();
			this.itemIcon.transform.SetParentAndReset(iconRoot.transform);
			this.itemIcon.OnTapItemButton = delegate (ItemInfo item)
			{
				this.pushPickup();
			};
			break;
		}
		case "text2":
			this.attackParamLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text3":
			this.defendParamLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			this.elementSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			this.skillSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon2":
			this.raritySprite = obj.obj.GetComponent<UISprite>();
			break;
		case "text4":
			this.skillNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "trigger0":
		{
			UIEventTrigger eventTrigger = obj.obj.GetComponent<UIEventTrigger>();
			EventDelegate.Add(eventTrigger.onClick, new EventDelegate.Callback(this.pushPickup));
			break;
		}
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		Art_GameObjectList currentGameObjectList = this.CurrentGameObjectList;
		// The card UI lives in a nested Art_GameObjectList named list1, whose root becomes
		// pickupRoot, the object that SetActiveUI shows and hides.
		Art_GameObjectList component = currentGameObjectList.FindByName("list1").GetComponent<Art_GameObjectList>();
		foreach (GameObjectData current in component.GameObjectList)
		{
			this.SetupPickupUI(current);
		}
		this.pickupRoot = component.gameObject;
	}

	public void InitalizeHideUI()
	{
		this.SetActiveUI(false);
	}

	private void SetActiveUI(bool isActive)
	{
		this.pickupRoot.gameObject.SetActive(isActive);
	}

	public void SetupPickup(Item item, GachaPlayerModelHolder.ModelAndItem gachaModel, System.Action onOpenTweenEnd)
	{
		// True whenever a different model is asked for, including the first call, when
		// activeGachaModel is still null.
		bool flag = this.activeGachaModel != gachaModel;
		this.SetActiveUI(true);
		// Stops any UI close tween that is still running before the content switches; the model
		// close tween is stopped only when the model differs.
		this.pickupUIAnim[GachaPickupComponent.eANIMATION.CLOSE].Stop();
		if (flag)
		{
			this.pickupModelAnim[GachaPickupComponent.eANIMATION.CLOSE].Stop();
		}
		this.SwitchPickup(item, gachaModel, flag, onOpenTweenEnd);
	}

	public void UpdatePickup(Item item, GachaPlayerModelHolder.ModelAndItem gachaModel, System.Action onOpenTweenEnd)
	{
		bool IsChangeModel = this.activeGachaModel != gachaModel;
		this.SetActiveUI(true);
		// The switch waits until the UI close tween ends, so the old card closes before the new
		// content is written.
		this.pickupUIAnim[GachaPickupComponent.eANIMATION.CLOSE].Play(delegate
		{
			this.SwitchPickup(item, gachaModel, IsChangeModel, onOpenTweenEnd);
		});
		if (this.activeGachaModel != gachaModel)
		{
			this.pickupModelAnim[GachaPickupComponent.eANIMATION.CLOSE].Play();
		}
	}

	public void Close()
	{
		// Stops all four tweens first so that no open tween keeps playing alongside the close
		// tweens.
		this.pickupUIAnim[GachaPickupComponent.eANIMATION.OPEN].Stop();
		this.pickupUIAnim[GachaPickupComponent.eANIMATION.CLOSE].Stop();
		this.pickupModelAnim[GachaPickupComponent.eANIMATION.OPEN].Stop();
		this.pickupModelAnim[GachaPickupComponent.eANIMATION.CLOSE].Stop();
		this.pickupUIAnim[GachaPickupComponent.eANIMATION.CLOSE].Play();
		this.pickupModelAnim[GachaPickupComponent.eANIMATION.CLOSE].Play();
	}

	private void SwitchPickup(Item item, GachaPlayerModelHolder.ModelAndItem gachaModel, bool isChangeModel, System.Action onOpenTweenEnd)
	{
		PlayerModel model = gachaModel.Model;
		// Moves the model only when it exists, its unit object is loaded, it is WAITING and it is
		// not already active. Otherwise the previous model stays linked and only the UI changes.
		if (model != null && model.UnitObject != null && model.State == eUNITSTATE.WAITING && this.activeGachaModel != gachaModel)
		{
			if (this.activeGachaModel != null)
			{
				this.activeGachaModel.UnLink();
			}
			model.UnitObject.transform.SetParentAndReset(this.pickupModelRoot.transform);
			model.UnitObject.SetActive(true);
			// Takes the layer of the model root it now sits under.
			model.SetLayer(this.pickupModelRoot.layer);
			model.Fighting();
			this.activeGachaModel = gachaModel;
		}
		this.UpdateUI(item);
		this.pickupUIAnim[GachaPickupComponent.eANIMATION.OPEN].Play(onOpenTweenEnd);
		// The caller computed isChangeModel before activeGachaModel was updated above, so it still
		// reflects the change.
		if (isChangeModel)
		{
			this.pickupModelAnim[GachaPickupComponent.eANIMATION.OPEN].Play();
		}
	}

	private void UpdateUI(Item item)
	{
		this.itemNameLabel.text = item.name_str_id;
		this.itemIcon.Initialize(item.item_id);
		this.attackParamLabel.text = item.atk.ToString();
		this.defendParamLabel.text = item.def.ToString();
		LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(item.skill1);
		// Sprite names are built from the skill's byte codes; for example, a sub_attribute of 3
		// gives ico_skills_element_3.
		this.elementSprite.spriteName = string.Format("ico_skills_element_{0}", (byte)skill.sub_attribute);
		this.skillSprite.spriteName = string.Format("ico_skills_mark_{0}", (byte)skill.mark_category);
		this.raritySprite.spriteName = SpriteNameFormat.GetCompositionResultRarityLogoSpriteName(item.DisplayRarity);
		this.skillNameLabel.text = skill.skill_name_str_id;
		// The skill level label is cleared on every update.
		this.skillLevelLabel.text = string.Empty;
	}
}
