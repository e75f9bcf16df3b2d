/*
 * Shows the base item on the jewel screen: its icon, name and class sprite. It also exposes the
 * change and detail buttons for other components to wire up. Named child objects are bound during
 * setup, and UpdateUI then fills them from an item.
 */
using UnityEngine;

public class JewelEquipmentItemSetComponent : GameObjectListComponentBase {
	private UILabel itemName;
	private UISprite classIcon;
	private ItemIconComponent itemIcon;
	public UIButton changeButton;
	public UIButton detailButton;
	public UISprite detailIcon;
	
	private ItemInfo currentItemInfo;
	
	protected override void SetupByGameObjectData(GameObjectData obj) 
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text0":
				itemName = obj.GetComponent<UILabel>();
				break;
			case "icon0":
				classIcon = obj.GetComponent<UISprite>();
				break;
			case "icon1":
				detailIcon = obj.GetComponent<UISprite>();
				break;
			case "node0":
				// The item icon prefab is created under node0, and its component is added to the
				// new child.
				GameObject iconComponent = NGUITools.AddChild(obj.obj, ItemIconComponent.ItemIconPrefab);
				itemIcon = iconComponent.AddComponent<ItemIconComponent>();
				break;
			case "button0":
				changeButton = obj.GetComponent<UIButton>();
				break;
			case "button1":
				detailButton = obj.GetComponent<UIButton> ();
				break;
        }
    }

	public void UpdateUI(ItemInfo iteminfo)
	{
		// A null item leaves the last item on screen unchanged.
		if (iteminfo != null)
		{
			currentItemInfo = iteminfo;
			itemIcon.Initialize(currentItemInfo);
			// The master's name_str_id is shown as is.
			itemName.text = currentItemInfo.Master.name_str_id;
			// The class code is cast to a byte and put into the sprite name, so a class code of 3
			// gives "txt_job_3".
			classIcon.spriteName = string.Format("txt_job_{0}", (byte)currentItemInfo.Master.GetClassCode());
		}
	}
}
