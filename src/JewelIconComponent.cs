/*
 * An NGUI button showing one jewel's icon and level, or blanks for an empty socket. The prefab is
 * loaded from Resources and this component added on top; SetupByGameObjectData picks up the named
 * child sprite, label and cursor, and a tap reports the shown jewel, or null, to OnTapItemButton.
 */
using System;
using UnityEngine;

/// <summary>
/// Icon for one jewel, or an empty socket when it has none.
/// </summary>
public class JewelIconComponent : GameObjectListComponentBase
{
	public JewelInfo currentInfo;

	public Action<JewelInfo> OnTapItemButton;

	private UISprite iconSprite;
	private UILabel levelLabel;
	private GameObject cursorObject;

	public static GameObject JewelIconPrefab
	{
		get { return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Gem") as GameObject; }
	}

	/// <summary>
	/// A disabled button shows the jewel but takes no taps.
	/// </summary>
	public static JewelIconComponent InstantiateComponent(GameObject parent, bool isEnableButton)
	{
		var icon = NGUITools.AddChild(parent, JewelIconPrefab).AddComponent<JewelIconComponent>();
		icon.SetEnableIcon(isEnableButton);
		return icon;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		// Children named icon0, label0 and cursor0 are kept and any other name is ignored; a
		// missing child leaves its field null, which the setters below check.
		switch (obj.name)
		{
			case "icon0":
				iconSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "label0":
				levelLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "cursor0":
				cursorObject = obj.obj;
				break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		EventDelegate.Add(GetComponent<UIButton>().onClick, OnTap);
	}

	public void Initialize(JewelInfo info)
	{
		if (info == null)
		{
			ShowEmptyIcon();
			return;
		}
		currentInfo = info;
		// The sprite name is built from the jewel's series, so series 3 shows spr_gem_smallIcon_3.
		if (iconSprite != null) iconSprite.spriteName = "spr_gem_smallIcon_" + info.Master.series;
		if (levelLabel != null) levelLabel.text = info.Level.ToString();
	}

	public void ShowEmptyIcon()
	{
		currentInfo = null;
		if (iconSprite != null) iconSprite.spriteName = string.Empty;
		if (levelLabel != null) levelLabel.text = string.Empty;
	}

	public void SetEnableIcon(bool isEnable)
	{
		GetComponent<UIButton>().isEnabled = isEnable;
	}

	public void SetEnableCursor(bool isEnable)
	{
		if (cursorObject != null) cursorObject.SetActive(isEnable);
	}

	void OnTap()
	{
		if (OnTapItemButton != null)
		{
			OnTapItemButton(currentInfo);
		}
	}
}
