/*
 * Shows one gacha tab. Setup stores a view-data entry and shows its tab texture and alert marker,
 * a click hands that entry to the entry's own SwitchTab callback, and SetSelect drives the toggle
 * state.
 */
using UnityEngine;

using LANRIVEX.Controller;
using LANRIVEX.Task;

public class GachaTabItemConponent : GameObjectListComponentBase {
	UITexture tabTexture;
	UIButton tabButton;
	UIToggle tabToggle;
	GameObject alertObject;

	IGachaViewData info;

	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch(obj.name) {
			case "tex0":
				tabTexture = obj.obj.GetComponent<UITexture>();
				break;
			case "button0":
				tabButton = obj.obj.GetComponent<UIButton>();
				tabToggle = obj.obj.GetComponent<UIToggle>();
				EventDelegate.Add(tabButton.onClick, pushButton);
				break;
			case "icon0":
				alertObject = obj.obj;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Clicks before Setup, or with no callback set, do nothing.
	/// </summary>
	void pushButton() {
		if (info != null && info.SwitchTab != null) {
			info.SwitchTab(info);
		}
	}

	/// <summary>
	/// Reads the stored entry, so Setup must have run first.
	/// </summary>
	public int GachaType { get { return info.GachaType; } }
	
	public void Setup(IGachaViewData info) {
		this.info = info;
		tabTexture.mainTexture = info.TabTexture;
		alertObject.SetActive(info.IsActiveAlert);
	}

	public void SetSelect(bool isSelect) {
		tabToggle.value = isSelect;
	}

}
