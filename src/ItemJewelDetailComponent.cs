/*
 * Builds the jewel section of item details from three child parts: the item set view, the
 * set-effect view and the socket view. It forwards one ItemInfo to all three. Initialize hides
 * whichever part the chosen display type does not use.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// アイテム詳細UIの「ジュエル」表示に関する実装
/// </summary>
public class ItemJewelDetailComponent : GameObjectListComponentBase
{

	public static string PrefabPath { get { return "UI/Common/Component/pre_Grp_itemGemDetail"; } }

	/// <summary>
	/// 表示タイプ
	/// </summary>
	public enum eUIType
	{
		ItemInfo,
		SocketInfo
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static ItemJewelDetailComponent Instantiate (GameObject parent)
	{
		var prefab = Resources.Load(PrefabPath) as GameObject;
		var go = NGUITools.AddChild(parent, prefab);
		return go.AddComponent<ItemJewelDetailComponent>();
	}

	public JewelEquipmentItemSetComponent	itemSetComponent;
	public JewelSetEffectOfItemSetComponent setEffectComponent;
	public JewelSocketViewComponent			jewelSocket;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
			this.itemSetComponent			= obj.obj.AddComponent<JewelEquipmentItemSetComponent>();
			break;
		case "list1":
			// The socket view is built inside the child node0 of list1's object list, not on list1
			// itself.
			this.jewelSocket   = JewelSocketViewComponent.InstantiateComponent(obj.GetComponent<Art_GameObjectList>().FindByName("node0"));
			break;
		case "list2":
			this.setEffectComponent	= obj.obj.AddComponent<JewelSetEffectOfItemSetComponent>();
			break;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(eUIType uiType)
	{
		// 表示タイプによって表示・非表示を切り替える
		if (uiType == eUIType.ItemInfo)
		{
			// Hiding only goes one way: nothing here reactivates a part, so a second Initialize
			// with the other type leaves both parts hidden.
			this.jewelSocket.gameObject.SetActive(false);
		}

		if (uiType == eUIType.SocketInfo)
		{
			this.itemSetComponent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// UIを更新
	/// </summary>
	public void UpdateUI(ItemInfo iteminfo)
	{
		// A null item is ignored and the previous display stays; hidden parts are still updated.
		if (iteminfo != null)
		{
			itemSetComponent.UpdateUI(iteminfo);
			setEffectComponent.UpdateUI(iteminfo);
			jewelSocket.UpdateSocketView (iteminfo);
		}
	}

}
