/*
 * Shows one jewel: its name, its icon, and its main and sub effect lines, or an empty state when
 * given null. Setup finds the child labels, sprites and icon node by name. Awake then builds one
 * effect view over each parameter icon and label. SetData pushes a jewel, or null, into every one
 * of them. Awake uses the icons and labels found in setup, so they must already be set when it
 * runs.
 */
using UnityEngine;

public class JewelDetailComponent : GameObjectListComponentBase
{
	private UILabel jewelName;
	private UILabel mainParameterText;
	private UILabel subParameterText;
	private UISprite mainParameterIcon;
	private UISprite subParameterIcon;
	private JewelIconComponent jewelIcon;
	private JewelEffectViewComponent mainEffectView;
	private JewelEffectViewComponent subEffectView;

	public JewelInfo CurrentJewelInfo { get; private set; }

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text0":
				jewelName = obj.GetComponent<UILabel>();
				break;
			case "text1":
				mainParameterText = obj.GetComponent<UILabel>();
				break;
			case "text2":
				subParameterText = obj.GetComponent<UILabel>();
				break;
			case "icon0":
				mainParameterIcon = obj.GetComponent<UISprite>();
				break;
			case "icon1":
				subParameterIcon = obj.GetComponent<UISprite>();
				break;
			case "node0":
				// The jewel icon prefab is created as a child of the node0 object, and the
				// component that draws it is added to that new child.
				GameObject iconComponent = NGUITools.AddChild(obj.obj, JewelIconComponent.JewelIconPrefab);
				jewelIcon = iconComponent.AddComponent<JewelIconComponent>();
				break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Each effect view goes on the parent object of its parameter icon. It is then given that
		// icon and its matching label to fill.
		mainEffectView = mainParameterIcon.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		subEffectView = subParameterIcon.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		mainEffectView.Initialize(mainParameterIcon, mainParameterText);
		subEffectView.Initialize(subParameterIcon, subParameterText);
	}

	public void SetData(JewelInfo jewel)
	{
		// The shown jewel, or null, is kept so other code can compare its Id. The top panel does
		// this when jewels are removed or replaced.
		CurrentJewelInfo = jewel;
		// On null the icon object is hidden, but ShowEmptyIcon is still called on it below.
		jewelIcon.gameObject.SetActive(jewel != null);
		if (jewel == null)
		{
			jewelName.text = (string.Empty);
			jewelIcon.ShowEmptyIcon();
			// Null is passed with the option type so each effect view clears its own line.
			mainEffectView.SetJewel(null, JewelTypeInfo.eOptionType.Main);
			subEffectView.SetJewel(null, JewelTypeInfo.eOptionType.Sub);
		}
		else
		{
			jewelName.text = (jewel.Master.name);
			jewelIcon.Initialize(jewel);
			mainEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Main);
			subEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Sub);
		}
	}
}
