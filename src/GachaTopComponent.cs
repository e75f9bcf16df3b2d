/*
 * Builds the gacha top screen from named children: a tab strip, one banner instantiated into an
 * emptied node, an item-count panel, open and close tweens, and a shop button with a lock overlay.
 * InitializeAfterSetupGameObjectList creates the banner, so it exists before Setup fills the tabs
 * and shows the initial category. SwitchCategory refreshes the banner and item count for another
 * entry. The shop and detail buttons only forward to OnOpenShop and OnOpenDetail, which do nothing
 * while unset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LANRIVEX.Controller;

public class GachaTopComponent : GameObjectListComponentBase {
	enum eANIMATION : byte {
		OPEN,
		CLOSE,
	}

	Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	
	GachaTabComponent tabRoot;
	GameObject bannerRoot;
	UIButton shopButton;
	GameObject lockShopObject;
	GachaBannerComponent detailComponent;
	UIConsumedItemAvailabilityInfo monolithInfo;
	public Action OnOpenShop;
	public Action OnOpenDetail;

	/// <summary>
	/// Wraps a nested object list holding an icon sprite and a count label; the constructor needs
	/// children named text0 and icon0.
	/// </summary>
	class UIConsumedItemAvailabilityInfo {
		GameObject root;
		UILabel countLabel;
		UISprite iconSprite;

		public UIConsumedItemAvailabilityInfo(Art_GameObjectList objList) {
			root = objList.gameObject;
			countLabel = objList.FindByName("text0").GetComponent<UILabel>();
			iconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
		}

		/// <summary>
		/// The count is written as a plain number, e.g. 1200 shows as "1200".
		/// </summary>
		public void Setup(string iconName, uint count) {
			iconSprite.spriteName = iconName;
			countLabel.text = count.ToString();
		}

		public void SetActive(bool isActive) {
			root.SetActive(isActive);
		}
	}

	void PushShop() {
		if (OnOpenShop != null) {
			OnOpenShop();
		}
	}

	void PushDetail() {
		if (OnOpenDetail != null) {
			OnOpenDetail();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch(obj.name) {
		case "list0":
			tabRoot = obj.obj.AddComponent<GachaTabComponent>();
			break;
		case "node0":
			bannerRoot = obj.obj;
			// Empties the node before AddBannerUIs instantiates the banner into it.
			bannerRoot.gameObject.DestroyAllChildren();
			break;
		case "list2":
			monolithInfo = new UIConsumedItemAvailabilityInfo(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "button0":
			shopButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(shopButton.onClick, PushShop);
			break;
		case "unlock0":
			lockShopObject = obj.obj;
			break;
		case "tween2":
		case "tween3":
		case "list1":
		case "node1":
		default:
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList() {
		AddBannerUIs();
	}

	/// <summary>
	/// Needs list0, list2, button0 and unlock0 registered. The shop button is enabled and its lock
	/// overlay hidden only when the gacha feature is unlocked.
	/// </summary>
	public void Setup(List<IGachaViewData> categoryInfos, IGachaViewData initialInfo) {
		tabRoot.Setup(categoryInfos, initialInfo.GachaType);
		SwitchCategory(initialInfo);

		shopButton.isEnabled = G.RestrictionFeature.IsUnlockGachaFeature;
		lockShopObject.SetActive(!G.RestrictionFeature.IsUnlockGachaFeature);
	}

	/// <summary>
	/// Open and Close throw if tween0 or tween1 was not registered.
	/// </summary>
	public void Open() {
		anim[eANIMATION.OPEN].Play();
		// The shop button state follows the unlock flag after opening, as in Setup.
		shopButton.isEnabled = G.RestrictionFeature.IsUnlockGachaFeature;
	}

	public void SwitchCategory(IGachaViewData info) {
		UpdateBannerData(info);
		monolithInfo.Setup(info.ConsumeItemIconName, info.ConsumedItemAvailability);
	}

	public void Close() {
		anim[eANIMATION.CLOSE].Play();
	}

	void AddBannerUIs() {
		var tf = bannerRoot.transform;
		var asset = Resources.Load("UI/Common/Component/pre_Grp_gachaBanner") as GameObject;
		var go = GameObject.Instantiate(asset) as GameObject;
		go.transform.SetParentAndReset(tf);
		detailComponent = go.AddComponent<GachaBannerComponent>();
		// The banner's detail request is routed through PushDetail, so OnOpenDetail can be
		// assigned or replaced after the banner is built.
		detailComponent.OnOpenDetail = PushDetail;
	}

	void UpdateBannerData(IGachaViewData info) {
		detailComponent.Setup(info);
	}
}
