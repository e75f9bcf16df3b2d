using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sockets of one item, a jewel icon each; one socket at a time is selected.
/// </summary>
public class JewelSocketViewComponent : MonoBehaviour
{
	private List<JewelIconComponent> socketIcons = new List<JewelIconComponent>();
	private ItemInfo currentItemInfo;
	private int selectedIndex;
	private Action<JewelInfo> onTapSocket;

	public static JewelSocketViewComponent InstantiateComponent(GameObject parent)
	{
		var obj = new GameObject("JewelSocketView");
		obj.transform.SetParent(parent.transform, false);
		var view = obj.AddComponent<JewelSocketViewComponent>();
		for (int i = 0; i < C.JEWEL_EQUIPMENT_SOCKET_MAX; i++)
		{
			int index = i;
			var icon = JewelIconComponent.InstantiateComponent(obj, true);
			icon.OnTapItemButton = jewel => view.SelectSocketToggle(index);
			view.socketIcons.Add(icon);
		}
		return view;
	}

	public void SetupTapSocketEvent(Action<JewelInfo> onTap)
	{
		onTapSocket = onTap;
	}

	/// <summary>
	/// Selects the socket (counted from 0) and reports the jewel in it, null when it is empty.
	/// </summary>
	public void SelectSocketToggle(int index)
	{
		selectedIndex = index;
		for (int i = 0; i < socketIcons.Count; i++)
		{
			socketIcons[i].SetEnableCursor(i == index);
		}
		if (onTapSocket != null)
		{
			onTapSocket(socketIcons[index].currentInfo);
		}
	}

	public void UpdateSocketView(ItemInfo item)
	{
		currentItemInfo = item;
		for (int i = 0; i < socketIcons.Count; i++)
		{
			socketIcons[i].Initialize(item.GetJewelInfoBySocket((byte)(i + 1)));
		}
	}

	/// <summary>
	/// A jewel changed in the inventory is redrawn where this item holds it.
	/// </summary>
	public void OnReplaceJewel(JewelInfo jewel)
	{
		foreach (var icon in socketIcons)
		{
			if (icon.currentInfo != null && icon.currentInfo.Id == jewel.Id)
			{
				icon.Initialize(jewel);
			}
		}
	}

	public void EmptyUI()
	{
		currentItemInfo = null;
		socketIcons.ForEach(icon => icon.Initialize(null));
	}
}
