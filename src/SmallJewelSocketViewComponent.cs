using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small row of socket marks for one item; a tap reports the item.
/// </summary>
public class SmallJewelSocketViewComponent : MonoBehaviour
{
	private List<UISprite> socketSprites = new List<UISprite>();
	private ItemInfo currentItemInfo;
	private Action<ItemInfo> onTap;

	public static SmallJewelSocketViewComponent InstantiateComponent(GameObject parent)
	{
		var obj = new GameObject("SmallJewelSocketView");
		obj.transform.SetParent(parent.transform, false);
		var view = obj.AddComponent<SmallJewelSocketViewComponent>();
		for (int i = 0; i < C.JEWEL_EQUIPMENT_SOCKET_MAX; i++)
		{
			var socket = new GameObject("socket" + i);
			socket.transform.SetParent(obj.transform, false);
			view.socketSprites.Add(socket.AddComponent<UISprite>());
		}
		EventDelegate.Add(obj.AddComponent<UIButton>().onClick, view.OnTap);
		return view;
	}

	/// <summary>
	/// An empty socket shows "Skt_0", a filled one "Skt_1_" and the jewel's series.
	/// </summary>
	public void UpdateSocketView(ItemInfo item, Action<ItemInfo> onTapSocket)
	{
		currentItemInfo = item;
		onTap = onTapSocket;
		for (int i = 0; i < socketSprites.Count; i++)
		{
			JewelInfo jewel = item == null ? null : item.GetJewelInfoBySocket((byte)(i + 1));
			socketSprites[i].spriteName = jewel == null ? "Skt_0" : "Skt_1_" + jewel.Master.series;
		}
	}

	void OnTap()
	{
		if (onTap != null)
		{
			onTap(currentItemInfo);
		}
	}
}
